// Stand-in for the study server that AnalyticsDataCollector.Send calls: it answers
// GET <prefix>/secphp/json_to_server.php?user=..&pass=..&json=..&file=.. on 127.0.0.1 and stores
// the JSON it receives as the named file under its data folder.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public static class StudyServer
{
    /// <summary>Starts listening on 127.0.0.1:port; received files go under folder.</summary>
    public static HttpListener Start(int port, string folder)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (Exception) { return; }
                handle(context, folder);
            }
        });
        return listener;
    }

    static void handle(HttpListenerContext context, string folder)
    {
        var query = context.Request.QueryString;
        string json = query["json"], file = query["file"];
        string answer = "saved";
        context.Response.StatusCode = 200;
        if (context.Request.Url.AbsolutePath != "/secphp/json_to_server.php" || json == null || string.IsNullOrEmpty(file))
        {
            context.Response.StatusCode = 400;
            answer = "expected json and file";
        }
        else
        {
            string path = Path.Combine(folder, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, json);
        }
        byte[] body = Encoding.UTF8.GetBytes(answer);
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        string folder = args.Length > 1 ? args[1] : "study-data";
        Start(port, folder);
        Console.WriteLine("study server on http://127.0.0.1:" + port + "/ storing into " + Path.GetFullPath(folder));
        Console.ReadLine();
    }
}
