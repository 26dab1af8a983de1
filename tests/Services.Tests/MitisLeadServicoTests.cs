/*
 * Tests MitisLeadServico.Salvar against a local HTTP listener standing in for the lead-intake API.
 * Each test starts the listener with Servidor, which also sets MITIS_API_URL, then runs Salvar on
 * leads built by NovoLead and checks the recorded paths and JSON bodies in arrival order.
 */
using Services.DTO;
using Services.Servico;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Services.Tests
{
    public class MitisLeadServicoTests
    {
        /// <summary>
        /// Starts a listener on a free loopback port that answers each request with the given
        /// status, points MITIS_API_URL at it, and returns what it receives: path and JSON body.
        /// </summary>
        static List<(string Caminho, JsonElement Corpo)> Servidor(HttpStatusCode status)
        {
            // Port 0 makes the OS pick a free port; it is released at once so HttpListener can
            // bind it.
            var porta = new TcpListener(IPAddress.Loopback, 0);
            porta.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)porta.LocalEndpoint).Port}/";
            porta.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var recebidos = new List<(string, JsonElement)>();
            // Loops for the rest of the process, recording each request and answering every one
            // with the given status.
            Task.Run(() =>
            {
                while (true)
                {
                    var contexto = listener.GetContext();
                    recebidos.Add((contexto.Request.Url.AbsolutePath, JsonDocument.Parse(contexto.Request.InputStream).RootElement));
                    contexto.Response.StatusCode = (int)status;
                    contexto.Response.Close();
                }
            });
            Environment.SetEnvironmentVariable("MITIS_API_URL", url);
            return recebidos;
        }

        /// <summary>
        /// personal_phone is "fixo " plus the name, so a lead without mobile_phone shows which
        /// value ends up in Celular.
        /// </summary>
        static Lead NovoLead(string nome, string identificador, string empresa = null, string celular = null)
        {
            return new Lead
            {
                name = nome,
                company = empresa,
                personal_phone = "fixo " + nome,
                mobile_phone = celular,
                last_conversion = new LastConversion { content = new Content { identificador = identificador } }
            };
        }

        [Fact]
        public void Salvar_PostaCadaLeadComChaveCelularERazao()
        {
            var recebidos = Servidor(HttpStatusCode.OK);

            new MitisLeadServico().Salvar(new RDLead { leads = new List<Lead>
            {
                NovoLead("ana", "ADW – São Paulo", "Souza Ltda", "99999"),
                NovoLead("bruno", " Facebook–Brasil ")
            } });

            // Builds "path Chave | Celular | RazaoContato" per request; bruno, with no mobile or
            // company, is expected to get the fixed phone and his own name.
            var campos = recebidos.Select(r => r.Caminho + " " + string.Join(" | ", new[] { "Chave", "Celular", "RazaoContato" }.Select(c => r.Corpo.GetProperty(c).GetString())));
            Assert.Equal(new[]
            {
                "/api/Leads 31374030303230 | 99999 | Souza Ltda",
                "/api/Leads 31344030303230 | fixo bruno | bruno"
            }, campos);
        }

        [Fact]
        public void Salvar_SegueAposFalhaDoPostEParaNoIdentificadorDesconhecido()
        {
            var recebidos = Servidor(HttpStatusCode.InternalServerError);

            // The 500 answers for ana and bruno must not stop the loop, but carla's unknown
            // identifier throws before davi is posted.
            Assert.Throws<KeyNotFoundException>(() => new MitisLeadServico().Salvar(new RDLead { leads = new List<Lead>
            {
                NovoLead("ana", "bafu-conteudo"),
                NovoLead("bruno", "bafu-conteudo"),
                NovoLead("carla", "desconhecido"),
                NovoLead("davi", "bafu-conteudo")
            } }));

            Assert.Equal(new[] { "ana", "bruno" }, recebidos.Select(r => r.Corpo.GetProperty("Nome").GetString()));
        }
    }
}
