/*
 * xUnit tests that drive Form1, Form3 and GlobalClass against real files and, in one test, a local
 * Python licence server. Because xUnit builds a new instance per test, the constructor gives each
 * test a fresh temporary working folder and Dispose restores the old one; the working directory is
 * process-wide, so parallel runs are switched off. Activation tests snapshot config.bin first and
 * require it unchanged afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AutoKey;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Tests : IDisposable
{
    // Each test works in an empty folder of its own, where config.bin is read and written.
    private readonly string before = Environment.CurrentDirectory;

    public Tests()
    {
        // A random folder name means relative paths such as config.bin start out absent.
        Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = before;
    }

    [Fact]
    public void StartCreatesConfigWithDefaultsAndOffersActivation()
    {
        using (Form1 form = new Form1())
        {
            form.Show();
            Assert.True(File.Exists("config.bin"));
            Assert.Equal("400", form.global.defaultInterval);
            Assert.Equal("1", form.global.activeloopCount);
            Assert.True(form.Controls.OfType<Button>().Single(b => b.Text == "Activate").Visible);
        }
    }

    [Fact]
    public void SettingsAreReadBackAfterRestart()
    {
        GlobalClass global = new GlobalClass();
        global.loadConfig();
        global.setActiveFilePath("macro.txt", "5");
        global.setDefaultInterval("250");

        GlobalClass restarted = new GlobalClass();
        restarted.loadConfig();
        Assert.Equal("macro.txt", restarted.lastComandList);
        Assert.Equal("5", restarted.activeloopCount);
        Assert.Equal("250", restarted.defaultInterval);
    }

    [Fact]
    public void KeyOfAnotherMachineLeavesLicenceInactive()
    {
        // A four-line config.bin written by hand, with a fixed key on its third line that
        // loadConfig is expected to reject.
        File.WriteAllText("config.bin", "\r\n1\r\n0123456789abcdef0123456789abcdef\r\n400\r\n");
        GlobalClass global = new GlobalClass();
        global.loadConfig();
        Assert.False(global.activated);
    }

    [Fact]
    public void HashesMatchKnownValues()
    {
        GlobalClass global = new GlobalClass();
        // Standard digests of abc: MD5 as lowercase hex, SHA-256 as Base64.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", global.MD5Hash("abc"));
        Assert.Equal("E+IoVn6CSfzlMzfyXXlw3jvWirJlNCTHuPn9BeM8rt8=", global.sha256_hash("abc"));
    }

    // Types a key into the dialog and clicks Activate; a timer closes the message box that follows.
    private static void Activate(Form3 form)
    {
        form.Show();
        form.Controls.OfType<MaskedTextBox>().Single().Text = "1234567812345678";
        // A WinForms timer ticks on the UI thread even while the message box's modal loop runs, so
        // it can close that box and let PerformClick return.
        Timer timer = new Timer { Interval = 300 };
        timer.Tick += (sender, e) =>
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is Form3));
            if (box != null)
            {
                box.Close();
            }
        };
        timer.Start();
        form.Controls.OfType<Button>().Single().PerformClick();
        timer.Stop();
    }

    [Fact]
    public void LicenceServerRefusesKey()
    {
        string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "licence_server.py");
        // Output redirection requires UseShellExecute false; the script path is quoted in case it
        // holds spaces.
        ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + script + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
        using (Process server = Process.Start(start))
        {
            try
            {
                Assert.Equal("listening", server.StandardOutput.ReadLine());
                Form3 form = new Form3();
                // Read after Form3 is built, which the test relies on to have created config.bin.
                string config = File.ReadAllText("config.bin");
                Activate(form);
                Assert.True(form.IsDisposed);
                Assert.Equal(config, File.ReadAllText("config.bin"));
                Assert.False(form.global.activated);
            }
            finally
            {
                // Runs in finally so the server stops even when an assertion throws.
                server.Kill();
                server.WaitForExit();
            }
        }
    }

    [Fact]
    public void ActivationOfflineKeepsDialogOpen()
    {
        using (Form3 form = new Form3())
        {
            // No server is started here, so activation cannot succeed; the dialog must stay open.
            string config = File.ReadAllText("config.bin");
            Activate(form);
            Assert.False(form.IsDisposed);
            Assert.True(form.Visible);
            Assert.Equal(config, File.ReadAllText("config.bin"));
        }
    }
}
