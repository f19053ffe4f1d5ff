/*
 * Runs each job end to end through Programa.Executa and parses the XML it returns. Every test gets
 * its own loopback URL from UrlLivre, served either by a webservice.Servidor created on that URL
 * or by Responde's one-shot listener with a fixed SOAP body. Tests that query or cancel first send
 * the batch to the same URL, so the server already holds the NFS-e they ask about. Envelopes and
 * XPath checks come from ConversaoTests.
 */
using example;
using nfsetipos;
using plugins;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using Xunit;
using static ConversaoTests;

// Each job as the example host runs it, against a new web service stand-in on a loopback port.
public class TrabalhosTests
{
    /// <summary>
    /// Binding to port 0 lets the system pick a free port, which is read back and released so a
    /// server can take it.
    /// </summary>
    static string UrlLivre()
    {
        TcpListener porta = new TcpListener(IPAddress.Loopback, 0);
        porta.Start();
        int numero = ((IPEndPoint)porta.LocalEndpoint).Port;
        porta.Stop();
        return "http://127.0.0.1:" + numero + "/";
    }

    static string Servidor()
    {
        string url = UrlLivre();
        // Only the URL is returned; tests reach the server through it.
        new webservice.Servidor(url);
        return url;
    }

    // A server of the test's own that answers one request with the SOAP body it is given.
    static string Responde(string corpo)
    {
        string url = UrlLivre();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        // The callback is registered once, so only the first request receives a reply.
        listener.BeginGetContext(pedido =>
        {
            HttpListenerContext contexto = listener.EndGetContext(pedido);
            // Wraps the given body in a SOAP 1.1 envelope, the shape the job parses from its
            // client.
            byte[] dados = Encoding.UTF8.GetBytes("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + corpo + "</soap:Body></soap:Envelope>");
            contexto.Response.OutputStream.Write(dados, 0, dados.Length);
            contexto.Response.Close();
        }, null);
        return url;
    }

    static XmlDocument Executa(object envio, string url)
    {
        XmlDocument resposta = new XmlDocument();
        // A new plugin per call means instance state starts fresh; what links a send to a later
        // query is the server at the shared URL.
        resposta.LoadXml(Programa.Executa(new plugin_tinusws_rtc(), envio, url));
        return resposta;
    }

    static XmlDocument Executa(string envelope, string url)
    {
        // Envelope<object> leaves it to Programa.Executa to pick the job from the envelope's
        // runtime type.
        return Executa(Envelope<object>(envelope), url);
    }

    [Fact]
    public void EnvioSincrono_EmiteUmaNfsePorRps()
    {
        XmlDocument resposta = Executa("EnviarLoteRps", Servidor());
        Assert.Equal("1", Valor(resposta, "/n:EnviarLoteRpsSincronoResposta/n:Protocolo"));
        // GetElementsByTagName matches the element name as written, not by namespace, so this
        // counts two CompNfse for the two RPS.
        Assert.Equal(2, resposta.GetElementsByTagName("CompNfse").Count);
        Assert.Equal("2", Valor(resposta, "//n:CompNfse[2]//n:InfNfse/n:Numero"));
        Assert.Equal("NFS123456780001950000000000002", Valor(resposta, "//n:CompNfse[2]//n:CodigoVerificacao"));
        Assert.Equal("2", Valor(resposta, "//n:CompNfse[2]//n:IdentificacaoRps/n:Numero"));
    }

    [Fact]
    public void EnvioSemConfiguracaoSincrona_NaoImplementado()
    {
        XmlDocument resposta = Executa("EnviarLoteRpsSemSincrono", Servidor());
        // Without the synchronous setting, the job answers with the asynchronous response root and
        // error E999.
        Assert.Equal("EnviarLoteRpsResposta", resposta.DocumentElement.LocalName);
        Assert.Equal("E999", Valor(resposta, "//n:Codigo"));
    }

    [Fact]
    public void ConsultaLote_DevolveNfseDoProtocolo()
    {
        string url = Servidor();
        // Sending first leaves the batch on the server so the query finds it.
        Executa("EnviarLoteRps", url);
        XmlDocument resposta = Executa("ConsultarLoteRps", url);
        // Situation 4 with the first NFS-e numbered 1.
        Assert.Equal("4", Valor(resposta, "//n:Situacao"));
        Assert.Equal("1", Valor(resposta, "//n:InfNfse/n:Numero"));
    }

    [Fact]
    public void ConsultaLote_EmProcessamento_SituacaoDoServidor()
    {
        // The server's situation 2 is passed through with no error message.
        XmlDocument resposta = Executa("ConsultarLoteRps", Responde("<ConsultarLoteRpsResposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Situacao>2</Situacao></ConsultarLoteRpsResposta>"));
        Assert.Equal("2", Valor(resposta, "//n:Situacao"));
        Assert.Null(Valor(resposta, "//n:Codigo"));
    }

    [Fact]
    public void ConsultaNfseRps_DevolveNfseDaRps()
    {
        string url = Servidor();
        Executa("EnviarLoteRps", url);
        XmlDocument resposta = Executa("ConsultarNfseRps", url);
        Assert.Equal("1", Valor(resposta, "//n:InfNfse/n:Numero"));
        Assert.Equal("NFS123456780001950000000000001", Valor(resposta, "//n:CodigoVerificacao"));
    }

    [Fact]
    public void ConsultaNfse_NaoImplementada()
    {
        XmlDocument resposta = Executa("ConsultarNfse", Servidor());
        Assert.Equal("ConsultarNfseResposta", resposta.DocumentElement.LocalName);
        Assert.Equal("E999", Valor(resposta, "//n:Codigo"));
    }

    [Fact]
    public void Cancelamento_Confirmado()
    {
        string url = Servidor();
        Executa("EnviarLoteRps", url);
        XmlDocument resposta = Executa("CancelarNfse", url);
        Assert.NotEmpty(Valor(resposta, "/n:CancelarNfseResposta/n:RetCancelamento/n:NfseCancelamento/n:Confirmacao/n:DataHora"));
    }

    [Fact]
    public void ConsultaLote_RecusaDoServidor_Situacao3ComMensagem()
    {
        // On a fresh server with nothing sent, the query comes back as situation 3 with error E86.
        XmlDocument resposta = Executa("ConsultarLoteRps", Servidor());
        Assert.Equal("3", Valor(resposta, "//n:Situacao"));
        Assert.Equal("E86", Valor(resposta, "//n:Codigo"));
    }

    [Fact]
    public void EnvioSincrono_SemServidor_E99AposAsTentativas()
    {
        // Nothing listens on the free port, so the job retries before giving E99; the check
        // expects the attempts and waits together to take at least 2000 ms.
        Stopwatch tempo = Stopwatch.StartNew();
        XmlDocument resposta = Executa("EnviarLoteRps", UrlLivre());
        Assert.Equal("E99", Valor(resposta, "//n:Codigo"));
        Assert.True(tempo.ElapsedMilliseconds >= 2000);
    }

    [Fact]
    public void Cancelamento_ChaveErrada_Recusado()
    {
        string url = Servidor();
        Executa("EnviarLoteRps", url);
        BeltaroCancelarNfseEnvio envio = Envelope<BeltaroCancelarNfseEnvio>("CancelarNfse");
        // Sets the verification code to the second NFS-e's code, which the server refuses for this
        // request with E79.
        envio.CodigoVerificacao = "NFS123456780001950000000000002";
        Assert.Equal("E79", Valor(Executa(envio, url), "//n:Codigo"));
    }
}
