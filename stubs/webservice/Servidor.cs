// Stand-in for the municipality's NFSe SOAP web service (ABRASF 2.03 answering with the national
// NFSe layout), which cannot be reached from here. It listens on the URL it is given, keeps in
// memory what it is sent and answers the plug-in's four SOAPActions; any other gets a SOAP Fault.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace webservice
{
    public class Servidor
    {
        class Nota
        {
            public string Cnpj, Numero, Chave, Protocolo, Rps, Serie, DataEmissao, OptanteSimplesNacional;
            public bool Cancelada;
        }

        readonly List<Nota> notas = new List<Nota>();
        readonly HttpListener listener = new HttpListener();
        int protocolos;

        public static void Main(string[] args)
        {
            new Servidor(args[0]);
            Console.WriteLine("Servidor NFSe em " + args[0] + " (Ctrl+C para parar)");
            Thread.Sleep(Timeout.Infinite);
        }

        public Servidor(string url)
        {
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Atende) { IsBackground = true }.Start();
        }

        void Atende()
        {
            while (true)
            {
                HttpListenerContext contexto = listener.GetContext();
                string acao = contexto.Request.Headers["SOAPAction"] ?? "";
                XmlDocument envio = new XmlDocument();
                envio.Load(contexto.Request.InputStream);
                string corpo = Responde(acao.Substring(acao.LastIndexOf('.') + 1), envio);
                if (corpo == null)
                {
                    contexto.Response.StatusCode = 500;
                    corpo = "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>SOAPAction desconhecida: " + acao + "</faultstring></soap:Fault>";
                }
                byte[] dados = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + corpo + "</soap:Body></soap:Envelope>");
                contexto.Response.ContentType = "text/xml; charset=utf-8";
                contexto.Response.OutputStream.Write(dados, 0, dados.Length);
                contexto.Response.Close();
            }
        }

        string Responde(string acao, XmlDocument envio)
        {
            string cnpj = Valor(envio, "CpfCnpj");
            switch (acao)
            {
                case "EnviarLoteRpsSincronoEnvio":
                    List<XmlNode> lista = envio.GetElementsByTagName("InfDeclaracaoPrestacaoServico").Cast<XmlNode>().ToList();
                    foreach (XmlNode rps in lista)
                        if (notas.Any(n => n.Cnpj == cnpj && n.Rps == Valor(rps, "Numero") && n.Serie == Valor(rps, "Serie")))
                            return Recusa("EnviarLoteRpsSincrono", "E10", "RPS " + Valor(rps, "Numero") + " serie " + Valor(rps, "Serie") + " ja emitido");
                    string protocolo = (++protocolos).ToString();
                    StringBuilder nfse = new StringBuilder();
                    foreach (XmlNode rps in lista)
                    {
                        string numero = (notas.Count + 1).ToString();
                        Nota nota = new Nota
                        {
                            Cnpj = cnpj, Numero = numero, Chave = cnpj.PadLeft(14, '0') + numero.PadLeft(13, '0'), Protocolo = protocolo,
                            Rps = Valor(rps, "Numero"), Serie = Valor(rps, "Serie"), DataEmissao = Valor(rps, "DataEmissao"), OptanteSimplesNacional = Valor(rps, "OptanteSimplesNacional")
                        };
                        notas.Add(nota);
                        nfse.Append(Xml(nota));
                    }
                    return Resposta("EnviarLoteRpsSincrono", "<NumeroLote>" + Valor(envio, "NumeroLote") + "</NumeroLote><DataRecebimento>" + DateTime.Now.ToString("s") +
                        "</DataRecebimento><Protocolo>" + protocolo + "</Protocolo><ListaNfse>" + nfse + "</ListaNfse>");
                case "ConsultarLoteRpsEnvio":
                    List<Nota> lote = notas.Where(n => n.Cnpj == cnpj && n.Protocolo == Valor(envio, "Protocolo")).ToList();
                    if (lote.Count == 0)
                        return Recusa("ConsultarLoteRps", "E86", "Protocolo " + Valor(envio, "Protocolo") + " nao encontrado");
                    return Resposta("ConsultarLoteRps", "<Situacao>4</Situacao><ListaNfse>" + string.Concat(lote.Select(Xml)) + "</ListaNfse>");
                case "ConsultarNfseRpsEnvio":
                    Nota porRps = notas.FirstOrDefault(n => n.Cnpj == cnpj && n.Rps == Valor(envio, "Numero") && n.Serie == Valor(envio, "Serie"));
                    if (porRps == null)
                        return Recusa("ConsultarNfseRps", "E92", "RPS " + Valor(envio, "Numero") + " serie " + Valor(envio, "Serie") + " nao encontrado");
                    return Resposta("ConsultarNfseRps", "<CompNfse>" + Xml(porRps) + "</CompNfse>");
                case "CancelarNfseEnvio":
                    Nota cancelar = notas.FirstOrDefault(n => n.Cnpj == cnpj && n.Numero == Valor(envio, "Numero"));
                    if (cancelar == null)
                        return Recusa("CancelarNfse", "E78", "NFSe " + Valor(envio, "Numero") + " nao encontrada");
                    if (cancelar.Chave != Valor(envio, "ADNChave"))
                        return Recusa("CancelarNfse", "E79", "Chave de acesso nao confere com a NFSe " + cancelar.Numero);
                    if (cancelar.Cancelada)
                        return Recusa("CancelarNfse", "E80", "NFSe " + cancelar.Numero + " ja cancelada");
                    cancelar.Cancelada = true;
                    return Resposta("CancelarNfse", "<RetCancelamento><NfseCancelamento><Confirmacao><DataHora>" + DateTime.Now.ToString("s") +
                        "</DataHora></Confirmacao></NfseCancelamento></RetCancelamento>");
            }
            return null;
        }

        static string Valor(XmlNode no, string nome)
        {
            return no.SelectSingleNode(".//*[local-name()='" + nome + "']")?.InnerText;
        }

        static string Xml(Nota nota)
        {
            return "<NFSe xmlns=\"http://www.sped.fazenda.gov.br/nfse\"><infNFSe Id=\"NFS" + nota.Chave + "\"><nNFSe>" + nota.Numero + "</nNFSe><dhEmi>" + nota.DataEmissao +
                "</dhEmi><DPS><infDPS><serie>" + nota.Serie + "</serie><nDPS>" + nota.Rps + "</nDPS><opSimpNac>" + nota.OptanteSimplesNacional + "</opSimpNac></infDPS></DPS></infNFSe></NFSe>";
        }

        static string Resposta(string operacao, string conteudo)
        {
            return "<" + operacao + "Resposta xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" + conteudo + "</" + operacao + "Resposta>";
        }

        static string Recusa(string operacao, string codigo, string mensagem)
        {
            return Resposta(operacao, "<ListaMensagemRetorno><MensagemRetorno><Codigo>" + codigo + "</Codigo><Mensagem>" + mensagem + "</Mensagem></MensagemRetorno></ListaMensagemRetorno>");
        }
    }
}
