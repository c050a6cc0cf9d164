using System.IO;
using System.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the host's game for a test: a fresh prefs file (optionally holding saved prefs JSON) and the options of the command line.
static class TestGame
{
	public static Game New(params string[] opts) { return With(null, opts); }

	public static Game With(string prefsJson, params string[] opts)
	{
		string prefs = Path.GetTempFileName();
		// GetTempFileName creates the file, so it is deleted again to start with no prefs file at
		// all.
		if (prefsJson == null) File.Delete(prefs); else File.WriteAllText(prefs, prefsJson);
		// --prefs comes first and the test's own options follow.
		return Game.Start(new[] { "--prefs", prefs }.Concat(opts).ToArray());
	}

	public static string Look(this Game g) { return g.Do("look"); }
}
