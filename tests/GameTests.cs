/*
 * Plays CompleteScene through the console host to check control-point scoring, the speed and wall
 * cheat kicks, the cheat report, weapon switching and the turning crate. It also calls
 * MoveAnimation.Init directly. Scores are read from PhotonNetwork's room and player custom
 * properties, and weapons from the WeaponManager on the object named Player. Most checks advance
 * game time with "wait" and then compare the printed text or those values.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The in-game jobs of CompleteScene, and MoveAnimation.
public class GameTests : Play {
	static object Room(string key) => PhotonNetwork.room.customProperties[key];

	[Fact]
	public void Control_point_counts_up_for_team_1_until_the_player_leaves() {
		Start("CompleteScene");
		// "join Bob" adds the second player a point needs to count; one second inside Base1 for
		// Blue raises the score to 2 and the player's Points to 2.
		string captured = Do("join Bob", "click Join Blue", "enter Base1", "wait 1");
		Assert.Contains("Texture: progressBarFull 15x5 (rgba 0 0.5 1 1)", captured);
		Assert.Contains("Label: Point captured!", captured);
		Assert.Equal(2, Room("Base1Score"));
		Assert.Equal(2, PhotonNetwork.player.customProperties["Points"]);
		Do("exit Base1", "wait 1");
		// Leaving the point stops the count, so the score stays at 2.
		Assert.Equal(2, Room("Base1Score"));
	}

	[Fact]
	public void Control_point_counts_down_for_the_other_team_and_stops_at_minus_20() {
		Start("CompleteScene");
		Assert.Contains("Texture: progressBarFull 15x5 (red)", Do("join Bob", "click Join Red", "enter Base2", "wait 1"));
		Assert.Equal(-2, Room("Base2Score"));
		// The score is set straight to the floor, so another second inside must neither lower it
		// nor add Points.
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "Base2Score", -20 } });
		Do("wait 1");
		Assert.Equal(-20, Room("Base2Score"));
		Assert.Equal(2, PhotonNetwork.player.customProperties["Points"]);
	}

	[Fact]
	public void Control_point_waits_for_a_second_player() {
		Start("CompleteScene");
		Assert.Contains("Label: Waiting for more players!", Do("click Join Blue", "enter Base3", "wait 1"));
		Assert.Equal(0, Room("Base3Score"));
	}

	[Fact]
	public void Speed_cheat_kicks_once_after_the_countdown() {
		Start("CompleteScene");
		// With the time scale doubled, a wait of 1 takes the countdown from 5 to 3 with no
		// disconnect; two more seconds disconnect exactly once.
		Assert.Contains("Kicking you in 5!", Do("timescale 2"));
		string counting = Do("wait 1");
		Assert.Contains("Kicking you in 3!", counting);
		Assert.DoesNotContain("disconnected", counting);
		Do("wait 2");
		Assert.Single(Regex.Matches(screen.ToString(), "PhotonNetwork: disconnected"));
	}

	[Fact]
	public void CheatWall_is_ignored_for_two_seconds_then_kicks() {
		Start("CompleteScene");
		// Touching CheatWall in the first 0.1 s does nothing; after 2 s the same touch warns, and
		// 5 s later the player is disconnected.
		Assert.DoesNotContain("Stop cheating!", Do("enter CheatWall", "wait 0.1"));
		Assert.Contains("Stop cheating!", Do("wait 2", "enter CheatWall"));
		Assert.Contains("PhotonNetwork: disconnected", Do("wait 5"));
	}

	[Fact]
	public void Cheater_is_reported_once_and_kicked_each_time() {
		Server(null);
		PlayerPrefs.SetFloat("ID", 7);
		PlayerPrefs.SetString("USERNAME", "bob");
		Start("CompleteScene");
		// Two cheat messages 0.5 s apart send one report with the saved ID and username, yet each
		// one disconnects.
		Do("send Player IamCheating", "wait 0.5", "send Player IamCheating", "wait 5.2");
		Assert.Single(Regex.Matches(serverLog.ToString(), "cheater reported: id 7, username bob"));
		Assert.Equal(2, Regex.Matches(screen.ToString(), "PhotonNetwork: disconnected").Count);
	}

	static WeaponManager Weapons => GameObject.Find("Player").GetComponent<WeaponManager>();
	/// <summary>
	/// The name of the one weapon that is both active and selected; Single throws if there are none
	/// or several.
	/// </summary>
	static string Drawn => Weapons.allWeapons.Single(w => w.gameObject.activeSelf && w.selected).name;

	[Fact]
	public void Weapons_switch_by_key_and_by_wheel_wrapping_both_ways() {
		Start("CompleteScene");
		Assert.Equal(new[] { "Pistol", "Rifle" }, Weapons.allMyWeapons.Select(w => w.name));
		Assert.Contains("plays takeInAudio", screen.ToString());
		Assert.Equal("Pistol", Drawn);
		Do("key Alpha2", "wait 0.6");
		Assert.Equal("Rifle", Drawn);
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentWeaponIndex"));
		Do("scroll 1", "wait 0.6");
		Assert.Equal("Pistol", Drawn);
		Do("scroll -1", "wait 0.6");
		Assert.Equal("Rifle", Drawn);
		// Scrolling down from Rifle wraps to Pistol, and Shotgun, not among the player's weapons,
		// stays inactive.
		string listed = Do("scroll -1", "wait 0.6", "objects");
		Assert.Contains("Pistol active", listed);
		Assert.Contains("Rifle inactive", listed);
		Assert.Contains("Shotgun inactive", listed);
	}

	[Fact]
	public void Weapons_start_with_the_saved_index_and_hold_while_paused() {
		PlayerPrefs.SetInt("CurrentWeaponIndex", 1);
		Start("CompleteScene");
		Assert.Equal("Rifle", Drawn);
		// At time scale 0 the key and the wheel are both ignored, so Rifle stays drawn.
		Do("timescale 0", "key Alpha1", "scroll 1", "wait 0.6");
		Assert.Equal("Rifle", Drawn);
	}

	[Fact]
	public void Crate_turns_by_its_axis_every_frame_and_with_a_drag() {
		Start("CompleteScene");
		var crate = GameObject.Find("Crate").transform;
		float turned = crate.eulerAngles.y;
		Do("wait 1");
		Assert.Equal(turned + 50, crate.eulerAngles.y);
		Do("drag 10");
		// The drag frame turns the crate 1 degree more (50 degrees a second over one 0.02 s frame)
		// and 10 back for the mouse X of 10.
		Assert.Equal(turned + 50 + 1 - 10, crate.eulerAngles.y);
	}

	[Fact]
	public void MoveAnimation_Init_takes_speed_and_heading_on_the_ground() {
		var move = new MoveAnimation { velocity = new Vector3(3, 5, 4) };
		move.Init();
		Assert.Equal(0, move.velocity.y);
		Assert.Equal(5, move.speed, 3);
		// 36.87 degrees is Atan2(3, 4) in degrees, so the heading is measured from z toward x, and
		// the speed 5 is the length of (3, 0, 4).
		Assert.Equal(36.87, move.angle, 2);
	}
}
