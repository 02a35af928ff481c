// Stand-in for the app's JSON web service: a small HTTP server on this machine that answers the
// functions the app calls from a JSON data file given at its start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebService
{
    public class WebServiceStub : IDisposable
    {
        // Function name -> the data file's table that it answers from.
        private static readonly Dictionary<string, string> Tables = new Dictionary<string, string>
        {
            ["RetornaClientes"] = "clientes",
            ["RetornaProdutos"] = "produtos",
            ["RetornaPreprod"] = "preprod",
            ["RetornaImpest"] = "impest",
            ["RetornaFormasPagamento"] = "formasPagamento",
            ["RetornaCondPagamento"] = "condPagamento",
        };

        private readonly HttpListener _listener = new HttpListener();
        private readonly JObject _data;
        private readonly HashSet<string> _sessions = new HashSet<string>();
        private readonly object _lock = new object();

        public WebServiceStub(int port, string dataFile, string outbox)
        {
            _data = JObject.Parse(File.ReadAllText(dataFile));
            Outbox = outbox;
            Directory.CreateDirectory(outbox);
            _listener.Prefixes.Add($"http://localhost:{port}/");
            _listener.Start();
            Task.Run(Listen);
        }

        public string Outbox { get; }

        /// <summary>
        /// The orders received by SalvaPedido, in the order they came.
        /// </summary>
        public List<JObject> Orders { get; } = new List<JObject>();

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    var body = JObject.Parse(await reader.ReadToEndAsync());
                    var request = JObject.Parse((string)body["sJson"]);
                    string answer;
                    lock (_lock)
                        answer = Answer(context.Request.Url.AbsolutePath, request).ToString(Formatting.None);
                    var bytes = Encoding.UTF8.GetBytes(answer);
                    context.Response.ContentType = "application/json";
                    await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }
        }

        private JObject Answer(string path, JObject request)
        {
            var function = (string)request["funcao"];
            var parameters = request["parametros"] as JObject ?? new JObject();
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {path} {function}");
            if (function == "loginWebApp")
            {
                var seller = _data["vendedores"].FirstOrDefault(v => (string)v["Cpf"] == (string)parameters["Cpf"] && (string)v["Senha"] == (string)parameters["Senha"]);
                if (seller == null)
                    return Error("CPF ou senha inválido.");
                var token = Guid.NewGuid().ToString("N");
                _sessions.Add(token);
                var vendedor = (JObject)seller.DeepClone();
                vendedor.Remove("Senha");
                return Reply(new JObject { ["Token"] = token, ["Vendedor"] = vendedor });
            }
            if (Tables.TryGetValue(function ?? "", out var table))
            {
                if (!_sessions.Contains((string)request["session"] ?? ""))
                    return Error("Sessão inválida.");
                var since = DateTime.ParseExact((string)parameters["ultimaSync"], "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                var rows = _data[table].Where(r => (DateTime)r["Alterado"] > since);
                return Reply(new JArray(rows));
            }
            if (function == "SalvaPedido")
            {
                Orders.Add(parameters);
                return Reply(new JObject { ["IdWebService"] = 1000 + Orders.Count });
            }
            if (function == "EnviarEmailPedido")
            {
                var email = (string)parameters["Email"] ?? "";
                if (!email.Contains("@"))
                    return Reply("0");
                File.WriteAllText(Path.Combine(Outbox, $"pedido-{parameters["Id"]}-{DateTime.Now:yyyyMMddHHmmssfff}.txt"), Mail(parameters, email));
                return Reply("1");
            }
            return Error("Função desconhecida: " + function);
        }

        /// <summary>
        /// The order's e-mail: its lines and totals, with the taxes when Tipo is ComImposto (1).
        /// </summary>
        private static string Mail(JObject order, string email)
        {
            var withTax = (int?)order["Tipo"] == 1;
            var pt = CultureInfo.GetCultureInfo("pt-BR");
            var mail = new StringBuilder();
            mail.AppendLine("Para: " + email);
            mail.AppendLine($"Pedido {order["Id"]} de {order["DateOrder"]} - {order["cliente"]?["Name"]}");
            foreach (var line in order["products"] ?? new JArray())
            {
                mail.Append($"{line["product"]?["Name"]}: {line["quantity"]} x {((double)line["unitPrice"]).ToString("C", pt)} = {((double)line["subTotal"]).ToString("C", pt)}");
                mail.AppendLine(withTax ? $" (com imposto {((double)line["totalWithTax"]).ToString("C", pt)})" : "");
            }
            mail.AppendLine("Total: " + ((double)order["total"]).ToString("C", pt));
            if (withTax)
                mail.AppendLine("Total com imposto: " + ((double)order["totalImposto"]).ToString("C", pt));
            return mail.ToString();
        }

        private static JObject Reply(object json) => new JObject
        {
            ["Json"] = json is string text ? text : ((JToken)json).ToString(Formatting.None),
            ["Logado"] = 1,
            ["IsJson"] = 1,
            ["aErrors"] = new JArray(),
        };

        private static JObject Error(string text) => new JObject
        {
            ["Json"] = "{}",
            ["aErrors"] = new JArray(new JObject { ["Numero"] = 1, ["Texto"] = text, ["UserError"] = true }),
        };

        public void Dispose() => _listener.Close();
    }

    public static class Program
    {
        /// <summary>
        /// WebService [data file] [port] [outbox folder]
        /// </summary>
        public static void Main(string[] args)
        {
            var dataFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "sample-data.json");
            var port = args.Length > 1 ? int.Parse(args[1]) : 5080;
            var outbox = args.Length > 2 ? args[2] : Path.Combine(Path.GetTempPath(), "evvazo-outbox");
            using (new WebServiceStub(port, dataFile, outbox))
            {
                Console.WriteLine($"Web service stand-in on http://localhost:{port}/, outbox {outbox}");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
