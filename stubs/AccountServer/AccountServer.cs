// Stand-in for the game's account web server (its PHP pages) and for the Facebook sign-in behind
// them: a console program on 127.0.0.1 that answers the scripts from accounts kept in a text file,
// a line each: id|username|password|email|experience|kills|deaths|silver|gold|fbid|bannedUntil|banReason
//   dotnet run --project stubs/AccountServer -- [--port 8080] [--accounts accounts.txt] [--facebook "name|fbid|email"]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class AccountServer {
	readonly HttpListener listener = new HttpListener();
	readonly List<string[]> accounts = new List<string[]>();
	readonly string file, address;
	readonly string[] facebook;
	readonly TextWriter log;

	public static void Main(string[] args) {
		string Option(string name, string otherwise) {
			int at = Array.IndexOf(args, name);
			return at >= 0 && at + 1 < args.Length ? args[at + 1] : otherwise;
		}
		new AccountServer(int.Parse(Option("--port", "8080")), Option("--accounts", "accounts.txt"), Option("--facebook", null), Console.Out).Start();
		Thread.Sleep(Timeout.Infinite);
	}

	// facebook: the user signed in to Facebook in the player's browser, "name|fbid|email", or null.
	public AccountServer(int port, string file, string facebook, TextWriter log) {
		this.file = file;
		this.facebook = facebook?.Split('|');
		this.log = TextWriter.Synchronized(log);
		address = "http://127.0.0.1:" + port + "/";
		if (File.Exists(file))
			accounts.AddRange(File.ReadAllLines(file).Where(line => line.Trim() != "").Select(line => line.Split('|')));
		listener.Prefixes.Add(address);
	}

	public void Start() {
		listener.Start();
		log.WriteLine("Account server on " + address + ", accounts in " + file);
		Task.Run(async () => {
			while (listener.IsListening) {
				var context = await listener.GetContextAsync();
				_ = Task.Run(() => Answer(context));
			}
		});
	}

	public void Stop() { listener.Close(); }

	async Task Answer(HttpListenerContext context) {
		var response = context.Response;
		try {
			string page = context.Request.Url.Segments.Last();
			if (page.EndsWith(".unity3d")) {
				// A blank game, sent in parts so that the loader's progress can be seen.
				response.ContentLength64 = 256 * 1024;
				for (int part = 0; part < 32; part++) {
					await response.OutputStream.WriteAsync(new byte[8 * 1024]);
					await Task.Delay(20);
				}
			}
			else {
				var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
				string answer;
				lock (accounts) answer = Page(page, form);
				if (answer == null) response.StatusCode = 404;
				else await response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(answer));
			}
		}
		catch (Exception e) { log.WriteLine("error: " + e.Message); }
		response.Close();
	}

	string[] Named(string username) => accounts.FirstOrDefault(a => a[1].Equals(username, StringComparison.OrdinalIgnoreCase));

	static string Stats(string[] a) => string.Join("|", a[0], a[1], a[4], a[5], a[6], a[7], a[8]);

	static long SecondsBanned(string[] a) =>
		long.TryParse(a[10], out long until) ? Math.Max(0, until - DateTimeOffset.UtcNow.ToUnixTimeSeconds()) : 0;

	string[] Add(string username, string password, string email, string fbid) {
		int id = accounts.Select(a => int.Parse(a[0])).DefaultIfEmpty(0).Max() + 1;
		var account = new[] { id.ToString(), username, password, email, "0", "0", "0", "0", "0", fbid, "0", "" };
		accounts.Add(account);
		File.WriteAllLines(file, accounts.Select(a => string.Join("|", a)));
		return account;
	}

	// The answer to a page, from the form's fields; null for a page that isn't here.
	string Page(string page, System.Collections.Specialized.NameValueCollection form) {
		string username = form["username"] ?? "", email = form["email"] ?? "";
		var account = Named(username);
		switch (page) {
			case "register2.php":
				if (account != null) return "Error: Username is already taken!";
				return Stats(Add(username, form["password"] ?? "", email, "")) + "|True";
			case "CheckEmail.php":
				bool used = accounts.Any(a => a[3].Equals(email, StringComparison.OrdinalIgnoreCase));
				return Regex.IsMatch(email, @"^[^@\s|]+@[^@\s|]+\.[A-Za-z]{2,}$") && !used ? "EmailValid" : "EmailInvalid";
			case "login2.php":
				if (account == null || account[2] != (form["password"] ?? "")) return "Error: Username and Password don't match! Please try again";
				long banned = SecondsBanned(account);
				return Stats(account) + "|True|" + (banned > 0 ? "1|" + banned + "|" + account[11] : "0");
			case "logout.php":
				if (form["ID"] != null) log.WriteLine("logout: ID " + form["ID"]);
				return "";
			case "SendNewPassword.php":
				if (account == null) return "|Unknown username";
				if (account[3] == "") return "|No email for this account";
				log.WriteLine("Mail to " + account[3] + ": Hello " + account[1] + ", answer this mail to choose a new password.");
				return account[3] + "|Mail sent";
			case "FacebookTest.php":
				if (facebook == null) return "False|" + address + "FacebookLogin.php|||";
				var user = accounts.FirstOrDefault(a => a[9] == facebook[1]);
				string test = "True|" + address + "FacebookLogin.php|" + string.Join("|", facebook) + "|" + (user != null ? "True" : "False");
				return user == null ? test : test + "|" + Stats(user) + "|True|" + (SecondsBanned(user) > 0 ? "1" : "0");
			case "FacebookRegister.php":
				if (account != null) return "False";
				return "True|" + Stats(Add(username, "", form["fbemail"] ?? "", form["fbid"] ?? "")) + "|True|0";
			case "ReportCheater.php":
				log.WriteLine("cheater reported: id " + form["id"] + ", username " + form["username"]);
				return "";
		}
		return null;
	}
}
