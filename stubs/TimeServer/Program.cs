// Stand-in for the online time server that TimeValidator asks (api.m.taobao.com's getTimestamp):
// answers every GET on 127.0.0.1:PORT with {"data":{"t":"<Unix time in ms>"}}, the current time
// shifted by OFFSET seconds. Usage: TimeServer PORT [OFFSET]
using System;
using System.Globalization;
using System.Net;
using System.Text;

public static class TimeServer
{
    public static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        double offset = args.Length > 1 ? double.Parse(args[1], CultureInfo.InvariantCulture) : 0;
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("time server on 127.0.0.1:" + port + ", offset " + offset + " s");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            long t = DateTimeOffset.UtcNow.AddSeconds(offset).ToUnixTimeMilliseconds();
            byte[] body = Encoding.UTF8.GetBytes("{\"data\":{\"t\":\"" + t + "\"}}");
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
