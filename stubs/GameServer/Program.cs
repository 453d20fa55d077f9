// Stand-in for the game's server: listens on the loopback address it is given (default http://127.0.0.1:5080/),
// prints each post's path and fields on one line and answers 200 "OK".
using System;
using System.IO;
using System.Net;
using System.Text;

HttpListener listener = new HttpListener();
listener.Prefixes.Add(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
listener.Start();
Console.WriteLine("Game server listening on " + string.Join(" ", listener.Prefixes));

while (true)
{
    HttpListenerContext context = listener.GetContext();
    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
    Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + Uri.UnescapeDataString(body.Replace('+', ' ')));
    byte[] ok = Encoding.UTF8.GetBytes("OK");
    context.Response.OutputStream.Write(ok, 0, ok.Length);
    context.Response.Close();
}
