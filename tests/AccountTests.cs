using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The loader and the account jobs of AccountSystem and GameManager.
public class AccountTests : Play {
	/// <summary>
	/// An account line, split by '|': id 1, name bob, password secret and mail, then five numbers
	/// of which the second (2) shows as Kills. After those come an empty Facebook id, a ban end of
	/// 0 and no ban reason, which the Facebook and ban tests fill in.
	/// </summary>
	const string Bob = "1|bob|secret|bob@mail.test|10|2|3|4|5||0|";

	[Fact]
	public void Loader_shows_progress_then_starts_the_game_and_its_buttons_call_the_page() {
		Server(null);
		Start("GameLoader");
		Assert.Contains("OpenURL http://game.example", Do("click Official Website"));
		Assert.Contains("ExternalEval window.open('http://www.facebook.com/examplegame'", Do("click www.facebook.com/examplegame"));
		// Twenty-five waits of 0.1 give the download 2.5 s of game time to arrive and the game
		// time to start.
		string loading = Do(Enumerable.Repeat("wait 0.1", 25).ToArray());
		// A load_bar width strictly between 0 and 140 proves that at least one frame drew the bar
		// part filled rather than empty or full.
		Assert.Contains(Regex.Matches(loading, @"Texture: load_bar (\d+)x15"), bar => int.Parse(bar.Groups[1].Value) is > 0 and < 140);
		Assert.Contains("LoadUnityWeb 262144 bytes", loading);
		Assert.Contains("== AccountEnter ==", loading);
	}

	[Fact]
	public void Login_by_button_and_by_Return_key_and_logout() {
		Server(null, Bob);
		Start("AccountEnter");
		Assert.Contains("Label: Success! You are logged in. (green)", Login("bob", "secret"));
		// Logout returns to the login box, and the 0.6 s wait lets any reply arrive before the
		// screen is read.
		Assert.Contains("Box: Account Login", Do("send AccountSystem Logout", "wait 0.6"));
		Assert.Contains("Label: Kills: 2", Do("type 0 bob", "type 1 secret", "key Return", "wait 0.6"));
		// The account id 1 is kept as a float under "ID", so GetInt on that key would not find it.
		Assert.Equal(1, PlayerPrefs.GetFloat("ID"));
	}

	[Fact]
	public void Short_fields_send_nothing() {
		Server(null, Bob);
		Start("AccountEnter");
		// A 2-letter name is tried with the button and with Return, then a 1-letter password with
		// the button; no request must start for any of them.
		string tried = Do("type 0 bo", "type 1 secret", "click Login", "key Return", "type 0 bob", "type 1 s", "click Login", "wait 0.6");
		Assert.DoesNotContain("Loading [", tried);
		Assert.DoesNotContain("Logged in!", tried);
	}

	[Fact]
	public void Wrong_password_shows_the_message_and_the_sixth_miss_locks_login() {
		Server(null, Bob);
		Start("AccountEnter");
		// Each of the first five wrong passwords is refused without the lock.
		for (int miss = 1; miss <= 5; miss++)
			Assert.DoesNotContain("You have been banned", Login("bob", "wrong"));
		string locked = Login("bob", "wrong");
		Assert.Contains("Label: Error: Username and Password don't match! Please try again (red)", locked);
		Assert.Contains("Label: You have been banned for 30 seconds due to 6 false logins!", locked);
		// The sixth miss also empties the name field.
		Assert.Contains("[0] TextField: \n", locked);
		// While the 30-second lock holds, even the right password does not log in.
		Assert.DoesNotContain("Logged in!", Login("bob", "secret"));
	}

	[Fact]
	public void Register_with_and_without_email() {
		Server(null, Bob);
		Start("AccountEnter");
		string registered = Do("click register", "type 0 alice", "type 1 pass", "type 2 alice@mail.test", "click Register", "wait 0.6");
		Assert.Contains("Box: Registered successfully!", registered);
		Assert.Contains("Label: Username: alice", registered);
		Start("AccountEnter");
		Assert.Contains("Label: Username: carol", Do("click register", "type 0 carol", "type 1 pass", "click Register", "wait 0.6"));
		// The accounts file ends with three lines: Bob's plus one for each registration, with or
		// without a mail.
		Assert.Equal(3, File.ReadAllLines(accounts).Length);
	}

	[Fact]
	public void Register_refuses_short_fields_a_bad_email_and_a_taken_name() {
		Server(null, "1|alice|secret||0|0|0|0|0||0|");
		Start("AccountEnter");
		Assert.Contains("Label: (min. 4 characters) (red)", Do("click register", "type 0 ali", "type 1 pass", "click Register", "wait 0.1"));
		// The name is now long enough, but a mail without '@' is refused before any request.
		Assert.Contains("Label: Invalid Email! (red)", Do("type 0 alice", "type 2 alice.mail.test", "click Register", "wait 0.6"));
		// "type 2" with no text empties the mail field, which registration allows, so the request
		// reaches the server and meets the taken name.
		string taken = Do("type 2", "click Register", "wait 0.6");
		Assert.Contains("Label: Error: Username is already taken! (red)", taken);
		Assert.DoesNotContain("FormatException", taken);
	}

	[Fact]
	public void Forgot_password_sends_the_mail_or_shows_the_error() {
		Server(null, Bob);
		Start("AccountEnter");
		Assert.Contains("sent to bob@mail.test!", Do("click Forgot your password?", "type 0 bob", "click Send", "wait 0.6"));
		Assert.Contains("Mail to bob@mail.test", serverLog.ToString());
		Assert.Contains("Box: Account Login", Do("click Back", "wait 0.1"));
		Assert.Contains("An error occured", Do("click Forgot your password?", "type 0 nobody", "click Send", "wait 0.6"));
	}

	[Fact]
	public void Saved_login_fills_the_next_AccountEnter_until_unticked() {
		Server(null, Bob);
		Start("AccountEnter");
		// Field 2 on the login box is the save-login toggle, so this click ticks it.
		Do("click 2");
		Login("bob", "secret");
		Start("AccountEnter");
		// Splitting on the scene header keeps only the last AccountEnter's print: the name is
		// filled, the password is left empty and the toggle is on.
		Assert.Contains("[0] TextField: bob\nLabel: Password:\n[1] PasswordField: \nLabel: Save login?\n[2] Toggle: on", screen.ToString().Split("== AccountEnter ==").Last());
		// The toggle is unticked before this login, so the next AccountEnter starts blank.
		Do("click 2", "type 1 secret", "click Login", "wait 0.6");
		Start("AccountEnter");
		Assert.Contains("[0] TextField: \n", screen.ToString().Split("== AccountEnter ==").Last());
	}

	[Fact]
	public void Banned_account_shows_reason_and_time_left() {
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// The ban ends are Unix seconds. The extra 60 (or 30) seconds keep each time left just
		// above a whole unit while the test runs: 3 days + 60 s shows "3 days", 1830 s shows "30
		// mins".
		Server(null, "1|bob|secret||0|0|0|0|0||" + (now + 3 * 86400 + 60) + "|cheating", "2|ann|secret||0|0|0|0|0||" + (now + 86400 + 60) + "|spam",
			"3|joe|secret||0|0|0|0|0||" + (now + 5 * 3600 + 60) + "|insults", "4|kim|secret||0|0|0|0|0||" + (now + 1830) + "|spam");
		Start("AccountEnter");
		Assert.Contains("Label: This Account is banned! Reason: cheating. Time left: 3 days (red)", Login("bob", "secret"));
		Assert.Contains("Time left: 1 day (red)", Login("ann", "secret"));
		Assert.Contains("Time left: 5 hrs (red)", Login("joe", "secret"));
		Assert.Contains("Time left: 30 mins (red)", Login("kim", "secret"));
	}

	[Fact]
	public void Region_choice_fades_to_the_main_menu_whose_logout_returns_to_AccountEnter() {
		Server(null, Bob);
		Start("AccountEnter");
		Login("bob", "secret");
		// One second after the region is chosen, the fade texture is half opaque.
		Assert.Contains("Texture: fadeTexture 960x600 (rgba 0 0 0 0.5", Do("click EUROPE", "wait 1"));
		Assert.Contains("== MainMenu ==", Do("wait 3.2"));
		Assert.Equal("EUROPE", PlayerPrefs.GetString("Server_Name"));
		Assert.Equal("app-eu.exitgamescloud.com", PlayerPrefs.GetString("Server_Region"));
		Assert.Contains("== AccountEnter ==", Do("send AccountSystem LogoutFromMainMenu", "wait 2.3"));
	}

	[Fact]
	public void Main_menu_loads_the_first_race() {
		Server(null, Bob);
		Start("MainMenu");
		Assert.Contains("== CompleteScene ==", Do("send AccountSystem loadfirstrace", "wait 4.3"));
	}

	[Fact]
	public void Facebook_new_user_picks_a_free_name_and_sees_the_stats() {
		// The first argument is the Facebook identity the server reports (name|id|mail), and
		// Start's true runs the scene as a Facebook login.
		Server("Fay Book|fb7|fay@mail.test", Bob);
		Start("AccountEnter", true);
		Assert.Contains("Box: Hello Fay Book!", Do("wait 0.6"));
		// "bob" already exists, so it is refused, while "fay" is free and registers.
		Assert.Contains("Label: Username is already taken. Please choose another one! (red)", Do("type 0 bob", "click Save & Continue", "wait 0.6"));
		string registered = Do("type 0 fay", "click Save & Continue", "wait 0.6");
		Assert.Contains("Box: Hello fay!", registered);
		Assert.Contains("Label: Success! You are logged in. (green)", registered);
	}

	[Fact]
	public void Facebook_registered_user_sees_the_stats_at_once() {
		// Bob's line carries the Facebook id fb1, so he skips the name choice.
		Server("Bob B|fb1|bob@mail.test", "1|bob|secret|bob@mail.test|10|2|3|4|5|fb1|0|");
		Start("AccountEnter", true);
		Assert.Contains("Label: Kills: 2", Do("wait 0.6"));
	}

	[Fact]
	public void GameManager_shows_the_loading_window_and_calls_Kongregate_once_its_API_is_loaded() {
		Server(null);
		Start("MainMenu");
		// This statistic is submitted before the Kongregate API has loaded; of this call and the
		// same one after loading, exactly one reaches ExternalCall.
		GameManager.SubmitStatistic("Kills", 3);
		Assert.Contains("Label: Loading [ Data ]", Do("send GameManager ShowLoadingWindow Data"));
		Assert.DoesNotContain("Loading [", Do("send GameManager QuitLoadingWindow"));
		// The loaded message carries id|username|token, and GameManager keeps the username.
		Do("send GameManager OnKongregateAPILoaded 7|kong|token");
		Assert.Equal("kong", GameManager.username);
		Assert.Contains("ExternalCall kongregate.stats.submit(,5)", Do("send GameManager SubmitScore 5"));
		GameManager.SubmitStatistic("Kills", 3);
		Assert.Single(Regex.Matches(screen.ToString(), @"ExternalCall kongregate.stats.submit\(Kills,3\)"));
	}
}
