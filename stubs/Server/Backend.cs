// Stands in for the game's backend (the URLs of APIService): getServerList.php (servers.json,
// port 0 meaning this server's lobby port), getVersion.php and getLocale.php (settings.json),
// getCountryFlag.php (a 1x1 PNG). Plain HTTP on 127.0.0.1; runs point APIService's URL prefix at
// it with WWW_REWRITE.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public partial class TankServer
{
    static readonly byte[] Flag = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

    HttpListener http;

    void StartBackend(int port)
    {
        if (port == 0)
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
        }
        HttpPort = port;
        http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        new Thread(ServeHttp) { IsBackground = true }.Start();
    }

    void StopBackend()
    {
        http.Close();
    }

    void ServeHttp()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = http.GetContext(); }
            catch (Exception) { return; }

            string path = context.Request.Url.AbsolutePath;
            byte[] body = new byte[0];
            if (path.EndsWith("/getServerList.php"))
            {
                JsonArray list = JsonNode.Parse(Servers.ToJsonString()).AsArray();
                foreach (JsonNode server in list)
                {
                    if (Number(server["port"]) == 0)
                        server["port"] = LobbyPort;
                }
                body = Encoding.UTF8.GetBytes(list.ToJsonString());
            }
            else if (path.EndsWith("/getVersion.php"))
                body = Encoding.UTF8.GetBytes(Settings["version"].ToJsonString());
            else if (path.EndsWith("/getLocale.php"))
                body = Encoding.UTF8.GetBytes((string)Settings["locale"]);
            else if (path.EndsWith("/getCountryFlag.php"))
                body = Flag;
            else
                context.Response.StatusCode = 404;

            Log("http " + path + " " + context.Response.StatusCode);
            try
            {
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
