/*
 * Turns the host's requests into the service's proxy requests, sends them and rewrites the
 * service's answer as the answer the host expects. Each operation converts its envelope, then
 * hands the private Executa the operation name, SOAPAction, attempts, pause and a function that
 * builds the success content from the parsed answer. CompNfse reshapes one national infNFSe for
 * the lot answer.
 */
using nfsecomum;
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using proxy_tinusws_rtc;

namespace plugins
{
    public partial class plugin_tinusws_rtc
    {
        /// <summary>
        /// Up to tentativas transmissions, intervalo milliseconds apart; the lot number, receipt
        /// date and protocol come from the first such elements anywhere in the answer, and each
        /// infNFSe in document order adds one CompNfse, none giving an empty ListaNfse.
        /// </summary>
        public void BeltaroEnviarLoteRpsSincrono(nfsetipos.BeltaroEnviarLoteRpsEnvio envio, string url, X509Certificate2 certificado, int tentativas, int intervalo, ref string resposta)
        {
            Log.WriteLine("plugin_tinusws_rtc BeltaroEnviarLoteRpsSincrono " + VERSAO);

            EnviarLoteRpsSincronoEnvio obj = ConverteEnviarLoteRpsEnvioSincrono(envio);

            resposta = Executa("EnviarLoteRpsSincrono", obj, url, certificado, SOAP_ACTION_ENVIO_SINCRONO, tentativas, intervalo, resp =>
            {
                //Sucesso: o lote com uma CompNfse para cada nota emitida
                StringBuilder listaNfse = new StringBuilder();
                foreach (XmlElement infNFSe in resp.GetElementsByTagName("infNFSe"))
                    listaNfse.Append(CompNfse(infNFSe));
                return "<NumeroLote>" + resp.GetElementsByTagName("NumeroLote")[0].InnerText + "</NumeroLote>" +
                    "<DataRecebimento>" + resp.GetElementsByTagName("DataRecebimento")[0].InnerText + "</DataRecebimento>" +
                    "<Protocolo>" + resp.GetElementsByTagName("Protocolo")[0].InnerText + "</Protocolo>" +
                    "<ListaNfse>" + listaNfse + "</ListaNfse>";
            });
        }

        /// <summary>
        /// CodigoVerificacao must be set: Replace runs before Executa, so a null here throws to the
        /// host instead of coming back as E99. Replace drops every NFS in the text, e.g. NFS42
        /// becomes 42.
        /// </summary>
        public void BeltaroCancelarNfse(nfsetipos.BeltaroCancelarNfseEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_tinusws_rtc BeltaroCancelarNfse " + VERSAO);

            // The access key is the CodigoVerificacao that the queries hand the host, the infNFSe Id,
            // without its "NFS" prefix.
            CancelarNfseEnvio obj = ConverteCancelarNfseEnvio(envio, envio.CodigoVerificacao.Replace("NFS", ""));

            // One attempt and no pause; the time is the first DataHora anywhere in the answer.
            resposta = Executa("CancelarNfse", obj, url, certificado, SOAP_ACTION_CANCELAMENTO, 1, 0, resp =>
                "<RetCancelamento><NfseCancelamento><Confirmacao><DataHora>" + resp.GetElementsByTagName("DataHora")[0].InnerText +
                "</DataHora></Confirmacao></NfseCancelamento></RetCancelamento>");
        }

        // Serializes the request, transmits it up to the given attempts and answers the host in the
        // operation's ABRASF answer: the server's first message on a refusal, the success content
        // otherwise, E99 on a technical failure.
        private static string Executa(string operacao, object obj, string url, X509Certificate2 certificado, string soapAction, int tentativas, int intervalo, Func<XmlDocument, string> sucesso)
        {
            // The serializer gets obj's runtime type, so the proxy class's XmlRoot and member
            // layout decide the request's shape.
            MemoryStream bfmem = new MemoryStream();
            new XmlSerializer(obj.GetType()).Serialize(bfmem, obj);
            string xmlEnvio = Encoding.UTF8.GetString(bfmem.ToArray());
            Log.WriteLine("ENVIO convertido\r\n" + xmlEnvio);

            // XmlSerializer declares the xsd and xsi prefixes on the root element by default;
            // these exact-text replaces take those declarations out before sending.
            xmlEnvio = xmlEnvio.Replace("xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", "");
            xmlEnvio = xmlEnvio.Replace("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", "");
            xmlEnvio = xmlEnvio.Replace("<?xml version=\"1.0\"?>", "");

            Log.WriteLine("ENVIO alterado\r\n" + xmlEnvio);

            // Declared outside the try so the catch wraps E99 in the same element, e.g.
            // CancelarNfse gives CancelarNfseResposta.
            string inicio = "<" + operacao + "Resposta xmlns=\"" + NAMESPACE + "\">";
            string fim = "</" + operacao + "Resposta>";
            try
            {
                // A transmission that throws or brings back an empty answer is tried again after
                // the pause, up to the attempts; the last one's failure is the answer.
                string xmlResposta = "";
                // With tentativas 3 and intervalo 2000, a first failure is logged, the second try
                // starts 2000 ms later and a non-empty answer ends the loop. A tentativas of 0
                // sends nothing, leaves the answer empty, and LoadXml then throws, so the host
                // gets E99.
                for (int tentativa = 1; tentativa <= tentativas && xmlResposta == ""; tentativa++)
                {
                    if (tentativa > 1)
                        Thread.Sleep(intervalo);
                    // The filter swallows only failures before the last attempt; on the last one
                    // it is false, so that exception reaches the outer catch and its message
                    // becomes the E99 text.
                    try
                    {
                        xmlResposta = Transmite(url, certificado, xmlEnvio, soapAction);
                    }
                    catch (Exception erro) when (tentativa < tentativas)
                    {
                        Log.WriteLine("Tentativa " + tentativa + " falhou: " + erro.Message);
                    }
                }

                Log.WriteLine("RESPOSTA transmite\r\n" + xmlResposta);

                XmlDocument resp = new XmlDocument();
                resp.LoadXml(xmlResposta);
                // A refusal is a ListaMensagemRetorno with child nodes. Only the first Codigo and
                // Mensagem in the whole answer are passed on, and an empty ListaMensagemRetorno
                // counts as success.
                XmlNodeList listMesg = resp.GetElementsByTagName("ListaMensagemRetorno");
                if (listMesg.Count > 0 && listMesg[0].HasChildNodes)
                    return inicio + MensagemRetorno(resp.GetElementsByTagName("Codigo")[0].InnerText, resp.GetElementsByTagName("Mensagem")[0].InnerText) + fim;
                // sucesso runs inside the try, so a missing element it reads, which gives a null
                // node and a NullReferenceException, also ends as E99.
                return inicio + sucesso(resp) + fim;
            }
            catch (Exception erro)
            {
                //Falha Tecnica: monta XML de erro tecnico
                return inicio + MensagemRetorno("E99", erro.Message) + fim;
            }
        }

        private static string MensagemRetorno(string codigo, string mensagem)
        {
            // SecurityElement.Escape turns &, <, >, quote and apostrophe into entities, so server
            // text or an exception message cannot break the surrounding XML.
            return "<ListaMensagemRetorno><MensagemRetorno><Codigo>" + SecurityElement.Escape(codigo) + "</Codigo><Mensagem>" + SecurityElement.Escape(mensagem) + "</Mensagem></MensagemRetorno></ListaMensagemRetorno>";
        }

        // One NFSe of the answer in the shape the queries hand the host.
        private static string CompNfse(XmlElement infNFSe)
        {
            // valor reads the first element of that name below infNFSe. Tipo and Status are always
            // 1, and dhEmi fills DataEmissao, the RPS date and Competencia alike.
            // CodigoVerificacao is the Id attribute with its prefix kept, and NfseXml carries
            // infNFSe's parent element whole inside CDATA.
            Func<string, string> valor = nome => infNFSe.GetElementsByTagName(nome)[0].InnerText;
            return "<CompNfse><Nfse><InfNfse>" +
                "<Numero>" + valor("nNFSe") + "</Numero>" +
                "<CodigoVerificacao>" + infNFSe.GetAttribute("Id") + "</CodigoVerificacao>" +
                "<DataEmissao>" + valor("dhEmi") + "</DataEmissao>" +
                "<DeclaracaoPrestacaoServico><InfDeclaracaoPrestacaoServico><Rps><IdentificacaoRps>" +
                "<Numero>" + valor("nDPS") + "</Numero><Serie>" + valor("serie") + "</Serie><Tipo>1</Tipo>" +
                "</IdentificacaoRps><DataEmissao>" + valor("dhEmi") + "</DataEmissao><Status>1</Status></Rps>" +
                "<Competencia>" + valor("dhEmi") + "</Competencia>" +
                "<OptanteSimplesNacional>" + valor("opSimpNac") + "</OptanteSimplesNacional>" +
                "</InfDeclaracaoPrestacaoServico></DeclaracaoPrestacaoServico>" +
                "<NfseXml><![CDATA[" + infNFSe.ParentNode.OuterXml + "]]></NfseXml>" +
                "</InfNfse></Nfse></CompNfse>";
        }
    }
}
