using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A user at the host: a fresh copy of the data folder, the host started on a scene, and the
/// host's input commands. Disposing deletes the data.
/// </summary>
public sealed class Play : IDisposable
{
    // The scripts' statics are read before any test runs game code.
    [ModuleInitializer]
    internal static void Prepare() => Host.Prepare();

    public readonly string Data = Path.Combine(Path.GetTempPath(), "story-test-" + Guid.NewGuid().ToString("N"));
    public Host Host;
    readonly string studyUrl;

    public Play(string scene = "titleScreen", string studyUrl = null)
    {
        this.studyUrl = studyUrl;
        Copy(Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), Data);
        Start(scene);
    }

    /// <summary>A new project with one new scene, on the project screen.</summary>
    public static Play ProjectWithAScene()
    {
        var play = new Play();
        play.Do("click /Canvas/Projects/NewProjectButton(Clone)", "click /Canvas/Projects/ProjectButton(Clone)/Open",
            "click /Canvas/Scenes/Holder/NewSceneButton(Clone)");
        return play;
    }

    /// <summary>Quits and starts the host again on the same data.</summary>
    public void Start(string scene = "titleScreen")
    {
        Host = new Host(Data, studyUrl) { EchoLog = false };
        Host.Start(scene);
    }

    public string Do(params string[] commands) => string.Concat(commands.Select(Host.Run));
    public string Show() => Host.Show();
    public string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>The projects folder as SaveToPrefs lays it out.</summary>
    public string Projects => Path.Combine(Data, "NewProjectSystem");

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (var file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (var dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
    }

    public void Dispose()
    {
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
    }
}
