/*
 * Drives the installer end to end under mono with xUnit facts, each working in a throwaway folder
 * that holds a home folder, a host program folder and a registry value pointing at it. Interactive
 * facts call InChild first: in the test run it relaunches Install.Tests.exe with the fact's name,
 * and the child, seeing INSTALL_TEST_DIR, skips setup and cleanup and reuses the parent's folder.
 * Inside the child, Start runs the installer's entry point while a timer hands each newly visible
 * form to an answer delegate, which finds controls by name and clicks through them. Silent facts
 * instead run Install.exe with switches and check the folders afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Install;
using Xunit;

// Mono reads HOME, the registry folder and the proxy once a process: each test runs the installer in a new
// mono process with its own, all in a temporary folder, and a registry pointing at the Paint.NET stand-in there.
public class InstallerTests : IDisposable
{
	/// <summary>
	/// Set only in children, by Mono below; it switches the constructor, Dispose and InChild to
	/// child behaviour and makes dir reuse the parent's folder.
	/// </summary>
	static readonly string ChildDir = Environment.GetEnvironmentVariable("INSTALL_TEST_DIR");

	static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

	/// <summary>
	/// In the test run this is a fresh random name under the temp folder; in a child it is the
	/// parent's folder, so both see the same files.
	/// </summary>
	readonly string dir = ChildDir ?? Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	string Home => Path.Combine(dir, "home");

	string Pdn => Path.Combine(dir, "pdn");

	string Effects => Path.Combine(Pdn, "Effects");

	string Shapes => Path.Combine(Pdn, "Shapes", "ElvoZa");

	/// <summary>
	/// The facts expect palettes under HOME rather than the host folder, which is one reason each
	/// child gets its own HOME inside dir.
	/// </summary>
	string Palettes => Path.Combine(Home, "paint.net App Files", "Palettes");

	/// <summary>
	/// Builds the folders only in the test run; values.xml follows mono's file-based registry
	/// layout, so a lookup of TARGETDIR under that LocalMachine key yields Pdn.
	/// </summary>
	public InstallerTests()
	{
		if (ChildDir != null)
			return;
		Directory.CreateDirectory(Home);
		Directory.CreateDirectory(Pdn);
		File.Copy(Path.Combine(Bin, "PaintDotNet.exe"), Path.Combine(Pdn, "PaintDotNet.exe"));
		string key = Directory.CreateDirectory(Path.Combine(dir, "registry", "LocalMachine", "software", "paint.net")).FullName;
		File.WriteAllText(Path.Combine(key, "values.xml"), "<values><value name=\"TARGETDIR\" type=\"string\">" + Pdn + "</value></values>");
	}

	/// <summary>
	/// The parent deletes the folder after its child has exited; a child deleting it first would
	/// make the parent's Directory.Delete throw.
	/// </summary>
	public void Dispose()
	{
		if (ChildDir == null)
			Directory.Delete(dir, true);
	}

	// The child process: runs the test that its argument names
	static void Main(string[] args)
	{
		// With a handler attached, an exception escaping a form event ends the child with code 1
		// instead of showing the WinForms error dialog.
		Application.ThreadException += (sender, e) => Fail(e.Exception);
		// The fresh instance skips setup because ChildDir is set; a failing assert escapes Invoke
		// wrapped in TargetInvocationException and ends the process with a nonzero code.
		using (var test = new InstallerTests())
			typeof(InstallerTests).GetMethod(args[0]).Invoke(test, null);
	}

	static void Fail(Exception e)
	{
		// The parent redirects this stream and puts it into its assert message.
		Console.Error.WriteLine(e);
		Environment.Exit(1);
	}

	// In the test run: runs the calling test again in a child process, and returns true. In the child: false.
	bool InChild([CallerMemberName] string test = null)
	{
		if (ChildDir != null)
			return false;
		// CallerMemberName fills test with the calling fact's name, which the child's Main looks
		// up by reflection.
		Mono(Path.Combine(Bin, "Install.Tests.exe"), test);
		return true;
	}

	// Runs a program under mono with this test's HOME and registry, and http_proxy at a port where nothing listens
	void Mono(string program, string args)
	{
		// Starting and stopping a listener on port 0 borrows a free port number; the update fact
		// reads it back from http_proxy and starts its server there.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		// Only program is quoted, so a path with spaces stays one argument, while args is appended
		// as given.
		var start = new ProcessStartInfo("mono", "\"" + program + "\" " + args) { UseShellExecute = false, RedirectStandardError = true };
		start.EnvironmentVariables["INSTALL_TEST_DIR"] = dir;
		start.EnvironmentVariables["HOME"] = Home;
		start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(dir, "registry");
		// MONO_IOMAP=all makes mono match file paths case-insensitively and accept backslashes.
		start.EnvironmentVariables["MONO_IOMAP"] = "all";
		start.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + port;
		using (Process process = Process.Start(start))
		{
			// Reading stderr before waiting keeps a child that fills the pipe from blocking
			// forever.
			var errors = process.StandardError.ReadToEndAsync();
			// A child still running after 60 seconds is killed; the second wait lets its exit
			// finish so ExitCode can be read.
			if (!process.WaitForExit(60000))
				process.Kill();
			process.WaitForExit();
			Assert.True(process.ExitCode == 0, program + " " + args + " failed: " + errors.Result);
		}
	}

	// Starts the installer as Program does, and hands each window that opens to answer, which closes what it must.
	// Mono doesn't tick a timer again before its handler returns, and keeps what a BeginInvoke throws:
	// answer runs after the handler, may open dialogs, and ends the process when it fails.
	static void Start(Action<Form> answer, params string[] args)
	{
		// Holds forms already handed to answer, so each window is answered once although it stays
		// open across later ticks.
		var seen = new List<Form>();
		// The WinForms timer ticks on the UI thread inside the message loop started below;
		// disposing it stops ticks before a later Start in the same process.
		using (var timer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true })
		{
			timer.Tick += (sender, e) =>
			{
				// Picks at most one new visible form per tick: a dialog opened over the main form
				// is found on a tick after it shows.
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !seen.Contains(f));
				if (form != null)
				{
					seen.Add(form);
					form.BeginInvoke((Action)(() =>
					{
						try
						{
							answer(form);
						}
						catch (Exception failure)
						{
							Fail(failure);
						}
					}));
				}
			};
			// Passes args as the installer's string[], so switches such as /store reach HasSwitch;
			// the call returns only when the message loop ends, which is why the answers close the
			// main form.
			typeof(Form1).Assembly.EntryPoint.Invoke(null, new object[] { args });
		}
	}

	// Clicks a button of a message box and returns its message
	static string Answer(Form box, string button)
	{
		// The text comes from the box's private msgbox_text field, which ties this helper to
		// mono's message box form.
		string message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
		// Single throws unless exactly one button has that caption, so a wrong caption fails
		// rather than clicks nothing.
		box.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
		return message;
	}

	/// <summary>
	/// Searches nested controls too; Single makes a missing or repeated name throw.
	/// </summary>
	static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

	static void Click(Form form, string link)
	{
		var label = Find<LinkLabel>(form, link);
		// Calling the protected OnLinkClicked with the first link raises LinkClicked as a mouse
		// click would, with no pointer needed.
		typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(label, new object[] { new LinkLabelLinkClickedEventArgs(label.Links[0]) });
	}

	/// <summary>
	/// GroupBy in Counts keeps first-appearance order, so expected strings such as "Shapes 48,
	/// Effects 30" also fix which group comes first in the list.
	/// </summary>
	static IEnumerable<ListViewItem> Checked(Form form) => Find<ListView>(form, "PluginListView").Items.Cast<ListViewItem>().Where(i => i.Checked);

	// The checked items counted by group
	static string Counts(Form form) => string.Join(", ", Checked(form).GroupBy(i => i.Group.Header).Select(g => g.Key + " " + g.Count()));

	/// <summary>
	/// Item texts in list order; an empty string when nothing is checked.
	/// </summary>
	static string Names(Form form) => string.Join(" ", Checked(form).Select(i => i.Text));

	/// <summary>
	/// Seeds a file as if an earlier install left it; the default "old" content lets a replaced
	/// file be told from a kept one.
	/// </summary>
	static void Put(string folder, string file, string content = "old")
	{
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, file), content);
	}

	/// <summary>
	/// Sorting makes the result independent of file system order; a missing folder makes GetFiles
	/// throw DirectoryNotFoundException.
	/// </summary>
	static string Files(string folder) => string.Join(" ", Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));

	[Fact]
	public void StartListsThePackAllCheckedWhenNothingIsInstalled()
	{
		if (InChild())
			return;
		Start(form =>
		{
			Assert.IsType<Form1>(form);
			// With nothing installed, every item is expected checked: 48 + 30 + 6 + 1 = 85 items
			// in four groups.
			Assert.Equal("Shapes 48, Effects 30, Adjustments 6, Palettes 1", Counts(form));
			Assert.False(Find<LinkLabel>(form, "SelectFileTypesLink").Visible);
			Assert.All(new[] { "SelectAllLink", "SelectNoneLink", "SelectEffectsLink", "SelectShapesLink", "SelectPalettesLink" }, link => Assert.True(Find<LinkLabel>(form, link).Visible));
			Assert.NotNull(Find<PictureBox>(form, "AuthorPicture").Image);
			form.Close();
		});
	}

	[Fact]
	public void InstallWaitsForTheLicenceToBeAgreed()
	{
		if (InChild())
			return;
		string licence = null;
		// Clicking LicenseLink is expected to show LAForm modally; its nested loop lets the timer
		// hand LAForm to this same delegate, so licence is set by the time Click returns.
		Start(form =>
		{
			if (form is LAForm)
			{
				licence = form.Text + ": " + Find<TextBox>(form, "LicenseText").Text;
				Find<Button>(form, "OKButton").PerformClick();
				return;
			}
			var install = Find<Button>(form, "InstallButton");
			var agree = Find<CheckBox>(form, "LicenseCheckBox");
			// Without agreement the button is expected disabled and captioned with an arrow
			// instead of Install.
			Assert.Equal("← False", install.Text + " " + install.Enabled);
			agree.Checked = true;
			Assert.Equal("Install True", install.Text + " " + install.Enabled);
			agree.Checked = false;
			Assert.Equal("← False", install.Text + " " + install.Enabled);
			Click(form, "LicenseLink");
			Assert.StartsWith("License Agreement: ElvoZa Plugin Pack", licence);
			form.Close();
		});
	}

	[Fact]
	public void QuickSelectChecksEachCategory()
	{
		if (InChild())
			return;
		Start(form =>
		{
			// Each category link follows SelectNone, so the counts show that category alone; the
			// effects link is expected to check both the Effects and Adjustments groups.
			Click(form, "SelectNoneLink");
			Assert.Equal("", Counts(form));
			Click(form, "SelectShapesLink");
			Assert.Equal("Shapes 48", Counts(form));
			Click(form, "SelectNoneLink");
			Click(form, "SelectEffectsLink");
			Assert.Equal("Effects 30, Adjustments 6", Counts(form));
			Click(form, "SelectNoneLink");
			Click(form, "SelectPalettesLink");
			Assert.Equal("Rainbow.txt", Names(form));
			Click(form, "SelectAllLink");
			Assert.Equal("Shapes 48, Effects 30, Adjustments 6, Palettes 1", Counts(form));
			form.Close();
		});
	}

	// Needs a window manager: the progress window is placed by the active form
	[Fact]
	public void InteractiveInstallAsksBeforeReplacingAndRemovesUncheckedFiles()
	{
		if (InChild())
			return;
		// Three shapes and one effect seeded as installed; the main form is expected to start with
		// just these four checked.
		Put(Shapes, "1Club.xaml");
		Put(Shapes, "1Spade.xaml");
		Put(Shapes, "2Arr-Dbl.xaml");
		Put(Effects, "Flip.dll");
		var questions = new List<string>();
		string done = null;
		Start(form =>
		{
			if (form is Warning warning)
			{
				questions.Add(Find<Label>(form, "MsgLabel").Text);
				// First warning: Yes without Apply to all; second: No with Apply to all, which
				// must cover 2Arr-Dbl.xaml too, so only two questions arise for three existing
				// shapes.
				Find<CheckBox>(form, "ApplyAllBox").Checked = questions.Count == 2;
				Find<Button>(form, questions.Count == 1 ? "YesButton" : "NoButton").PerformClick();
				Assert.Equal(questions.Count == 1 ? "Yes False" : "No True", warning.Result + " " + warning.ApplyAll);
			}
			else if (form.Text == "Done")
				done = Answer(form, "OK");
			else if (form is Form1)
			{
				Assert.Equal("1Club.xaml 1Spade.xaml 2Arr-Dbl.xaml Flip.dll", Names(form));
				Click(form, "SelectShapesLink");
				// Flip.dll is unchecked by hand, so the install is expected to remove it, leaving
				// Effects empty.
				Find<ListView>(form, "PluginListView").Items.Cast<ListViewItem>().Single(i => i.Text == "Flip.dll").Checked = false;
				Find<CheckBox>(form, "LicenseCheckBox").Checked = true;
				// The asserts right after expect the whole install, warnings and the Done box
				// included, to have run before PerformClick returns.
				Find<Button>(form, "InstallButton").PerformClick();
				Assert.Equal("Installation complete.", done);
				Assert.Equal("Close", Find<Button>(form, "CancelButton").Text);
				form.Close();
			}
		});
		Assert.Equal(new[] { "The file 1Club.xaml already exists.\n\nDo you want to replace it?", "The file 1Spade.xaml already exists.\n\nDo you want to replace it?" }, questions);
		Assert.Equal(48, Directory.GetFiles(Shapes).Length);
		// Traced: 1Club.xaml was replaced (Yes), so it no longer reads old; 1Spade.xaml (No) and
		// 2Arr-Dbl.xaml (No via Apply to all) keep old.
		Assert.Equal("|old|old", string.Join("|", new[] { "1Club.xaml", "1Spade.xaml", "2Arr-Dbl.xaml" }.Select(f => File.ReadAllText(Path.Combine(Shapes, f)))));
		Assert.Equal("", Files(Effects));
		Assert.Equal("", Files(Palettes));
	}

	[Fact]
	public void SilentInstallOfOneCategoryInstallsItAlone()
	{
		Put(Effects, "Flip.dll");
		// Runs Install.exe straight from the test run, since nothing needs answering; Flip.dll
		// lies outside the /shapes selection and is expected to be removed.
		Mono(Path.Combine(Bin, "Install.exe"), "/silent /license /shapes");
		Assert.Equal(48, Directory.GetFiles(Shapes).Length);
		Assert.Equal("", Files(Effects));
		Assert.Equal("", Files(Palettes));
	}

	[Fact]
	public void SilentInstallKeepsWhatIsInstalledOrInstallsEverything()
	{
		// One shape and the palette count as installed, so the first run is expected to keep just
		// those; after deleting them, the second run installs everything: 48 shapes, 30 + 6 = 36
		// effect files and the palette.
		Put(Shapes, "5Zot.xaml");
		Put(Palettes, "Rainbow.txt");
		Mono(Path.Combine(Bin, "Install.exe"), "/silent /license");
		Assert.Equal("5Zot.xaml", Files(Shapes));
		Assert.Equal("", Files(Effects));
		Assert.Equal("Rainbow.txt", Files(Palettes));
		File.Delete(Path.Combine(Shapes, "5Zot.xaml"));
		File.Delete(Path.Combine(Palettes, "Rainbow.txt"));
		Mono(Path.Combine(Bin, "Install.exe"), "/silent /license");
		Assert.Equal(48, Directory.GetFiles(Shapes).Length);
		Assert.Equal(36, Directory.GetFiles(Effects).Length);
		Assert.Equal("Rainbow.txt", Files(Palettes));
	}

	[Fact]
	public void StoreVersionTargetsTheAppFilesFolder()
	{
		if (InChild())
			return;
		// A shape in the host folder and an effect in the App Files folder under HOME show which
		// location is scanned: checked store finds Flip.dll, unchecked finds 5Zot.xaml.
		Put(Shapes, "5Zot.xaml");
		Put(Path.Combine(Home, "paint.net App Files", "Effects"), "Flip.dll");
		Start(form =>
		{
			var store = Find<CheckBox>(form, "cbStoreVersion");
			Assert.Equal("True Flip.dll", store.Checked + " " + Names(form));
			store.Checked = false;
			Assert.Equal("5Zot.xaml", Names(form));
			form.Close();
		}, "/store");
	}

	[Fact]
	public void PaintDotNetOlderThan4200OrMissingIsRefused()
	{
		if (InChild())
			return;
		// The first pass puts Install.exe where PaintDotNet.exe is looked for, as a program the
		// installer must refuse; the second leaves no file there; both must raise the same Error
		// box.
		foreach (string older in new[] { "Install.exe", null })
		{
			File.Delete(Path.Combine(Pdn, "PaintDotNet.exe"));
			if (older != null)
				File.Copy(Path.Combine(Bin, older), Path.Combine(Pdn, "PaintDotNet.exe"));
			string message = null;
			Start(form =>
			{
				if (form.Text == "Error")
					message = Answer(form, "Abort");
			});
			Assert.StartsWith("This plugin pack requires paint.net version 4.200 or greater.", message);
		}
	}

	[Fact]
	public void UpdateCheckOffersOnlyANewerVersionOfThisPack()
	{
		if (InChild())
			return;
		string site = Directory.CreateDirectory(Path.Combine(dir, "site")).FullName;
		// The port comes from the http_proxy that the parent's Mono call set, so requests the
		// installer makes through the proxy are answered by server.py from site.
		int port = new Uri(Environment.GetEnvironmentVariable("http_proxy")).Port;
		string offered = null;
		// offered ends as the warning's message, a space, then UpdateURL read when the main form
		// is answered; with no warning, null plus a null UpdateURL gives "".
		Action<Form> answer = form =>
		{
			if (form.Text == "Warning")
				offered = Answer(form, "No") + " ";
			else
			{
				offered += typeof(Form1).GetField("UpdateURL", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
				form.Close();
			}
		};
		using (Process server = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(Bin, "server.py") + "\" " + port + " \"" + site + "\"") { UseShellExecute = false, RedirectStandardError = true }))
		{
			// Each key becomes the second line of versions.txt after a fixed first line; only the
			// first case should yield an offer, while the others change one field each.
			var cases = new Dictionary<string, string>
			{
				["4;5.1;https://www.elvoza.example/ElvoZa-5.1.zip"] = "An update to plugin pack 5.0 is available.\n\nWould you like to download v5.1? https://www.elvoza.example/ElvoZa-5.1.zip",
				["4;5.0;https://www.elvoza.example/ElvoZa-5.0.zip"] = "",
				["3;5.1;https://www.elvoza.example/ElvoZa-5.1.zip"] = "",
				["4;5.1;ftp://www.elvoza.example/ElvoZa-5.1.zip"] = "",
			};
			try
			{
				// Waits for the server to accept, at most 51 attempts 100 ms apart; after that the
				// SocketException escapes and fails the fact.
				for (int i = 0; ; i++)
				{
					try
					{
						new TcpClient("127.0.0.1", port).Close();
						break;
					}
					catch (SocketException) when (i < 50)
					{
						Thread.Sleep(100);
					}
				}
				foreach (var entry in cases)
				{
					File.WriteAllText(Path.Combine(site, "versions.txt"), "1;9.9;http://www.elvoza.example/other.zip\n" + entry.Key + "\n");
					offered = null;
					Start(answer);
					Assert.Equal(entry.Value, offered);
				}
			}
			finally
			{
				// A failing case still stops the server here.
				server.Kill();
			}
		}
		// With the server gone, nothing answers at the proxy port, and the installer is expected
		// to offer nothing.
		offered = null;
		Start(answer);
		Assert.Equal("", offered);
	}
}
