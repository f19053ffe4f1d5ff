/*
 * Converts the application's generic NFS-e request objects into the service's own proxy types,
 * sends them as SOAP over HTTPS with an optional client certificate, and rebuilds the replies as
 * the application's response XML. The two query operations follow the same path: a Converte method
 * builds the proxy object, XmlSerializer writes it to memory, text replacements strip the schema
 * namespace declarations and the XML declaration, and Transmite wraps the result with MontarSoap
 * and posts it under an operation-specific SOAPAction. Replies are loaded into an XmlDocument. A
 * non-empty ListaMensagemRetorno becomes an error reply; otherwise selected fields are copied into
 * a hand-built reply that also carries the raw reply content in a CDATA block. Transmite changes
 * process-wide ServicePointManager settings on each call, so those settings also apply to any
 * other HTTP traffic in the process.
 */
using nfsecomum;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using proxy_tinusws_rtc;

namespace plugins
{
    public partial class plugin_tinusws_rtc : IPluginSolucao
    {
        /// <summary>
        /// Returned to the host by Versao, whereas VERSAO below only appears in log lines.
        /// </summary>
        private const string VERSAONOVA = "2";
        private const string VERSAO = "v2 27/01/2026";
        /// <summary>
        /// SOAPAction header values. Each operation passes its own value to Transmite, which sends
        /// it unchanged in the request header.
        /// </summary>
        private const string SOAP_ACTION_ENVIO_SINCRONO = "http://nfse.abrasf.org.br/WSNFSE203.Service2.nfseSOAP.EnviarLoteRpsSincronoEnvio";
        private const string SOAP_ACTION_ENVIO = "http://nfse.abrasf.org.br/WSNFSE203.Service2.nfseSOAP.EnviarLoteRpsEnvio";
        private const string SOAP_ACTION_CONSULTA_LOTE = "http://nfse.abrasf.org.br/WSNFSE203.Service2.nfseSOAP.ConsultarLoteRpsEnvio";
        private const string SOAP_ACTION_CONSULTA_NFSE_RPS = "http://nfse.abrasf.org.br/WSNFSE203.Service2.nfseSOAP.ConsultarNfseRpsEnvio";
        private const string SOAP_ACTION_CANCELAMENTO = "http://nfse.abrasf.org.br/WSNFSE203.Service2.nfseSOAP.CancelarNfseEnvio";
        private const string NAMESPACE = "http://www.abrasf.org.br/nfse.xsd";

        /// <summary>
        /// Reports the plugin's interface version "2" through the ref parameter, not the dated text
        /// that is written to the logs.
        /// </summary>
        public void Versao(ref string versao)
        {
            versao = VERSAONOVA;
        }

        /// <summary>
        /// Supplies the production and homologation endpoints through the ref parameters. The
        /// operations below do not read these; they receive their endpoint as the url argument.
        /// </summary>
        public void RetornaURLs(ref string producao, ref string homologacao)
        {
            producao = "https://www.tinus.com.br/csp/NOMEMUNICIPIO/WSNFSE203.Service2.nfseSOAP.cls";
            homologacao = "https://www2.tinus.com.br/csp/TESTE_SIGLA_MUNICIPIO/WSNFSE203.Service2.nfseSOAP.cls";
        }

        /// <summary>
        /// Transmite installs this as the process-wide server certificate callback. It logs the
        /// subject of each certificate presented and accepts the connection only when .NET reports
        /// no SSL policy errors, so a name mismatch or an untrusted chain makes the request fail
        /// with a WebException.
        /// </summary>
        static bool ValidaCertificado(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            Log.WriteLine("Validando certificado: " + certificate.GetName());
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Whether submission is possible depends on an "EnvioSincrono" setting, compared
        /// case-insensitively with "sim". When it matches, the lot goes to the synchronous path;
        /// any other value answers with the standard not-implemented reply.
        /// </summary>
        public void BeltaroEnviarLoteRps(nfsetipos.BeltaroEnviarLoteRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            // The setting is looked up by the lot's CPF/CNPJ text, so each issuer can be
            // configured separately.
            string Sincrono = Funcoes.FunGenericas.BuscaComplementosConfigurador(envio.EnviarLoteRpsEnvio.LoteRps.CpfCnpj.Item, "EnvioSincrono");
            if (Sincrono.Equals("sim", StringComparison.OrdinalIgnoreCase))
            {
                // 3 attempts, 1000 milliseconds apart.
                BeltaroEnviarLoteRpsSincrono(envio, url, certificado, 3, 1000, ref resposta);
            }
            else
                resposta = Rotinas.OperacaoNaoImplementada("EnviarLoteRps");
        }

        /// <summary>
        /// Queries a lot by protocol and always answers through resposta, never by throwing once
        /// the request is transmitted. It produces one of four replies: the service's first error
        /// message with Situacao 3, a status-only reply while no NFSe exists yet, the full NFSe
        /// reply, or an E99 reply for any exception.
        /// </summary>
        public void BeltaroConsultarLoteRps(nfsetipos.BeltaroConsultarLoteRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_tinusws_rtc BeltaroConsultarLoteRps " + VERSAO);

            // Builds only Prestador and Protocolo; everything else in the source request is
            // ignored.
            ConsultarLoteRpsEnvio obj = ConverteConsultarLoteRpsEnvio(envio);

            // 512000 is only the initial capacity; the stream grows if the serialized request is
            // larger.
            Stream bfmem = new MemoryStream(512000);
            XmlSerializer serializer = new XmlSerializer(typeof(ConsultarLoteRpsEnvio));
            serializer.Serialize(bfmem, obj);
            bfmem.Seek(0, SeekOrigin.Begin);

            // Copies the whole serialized request into one buffer so it can be decoded as a single
            // UTF-8 string.
            var data = new byte[bfmem.Length];
            bfmem.Read(data, 0, (int)bfmem.Length);

            string xmlEnvio = Encoding.UTF8.GetString(data);
            Log.WriteLine("ENVIO convertido\r\n" + xmlEnvio);

            // These replacements are exact text matches on the serializer's output and leave the
            // element otherwise unchanged. The declaration must go because MontarSoap places this
            // text inside an envelope that already starts with its own declaration, and a second
            // declaration there would make the document invalid.
            xmlEnvio = xmlEnvio.Replace("xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", "");
            xmlEnvio = xmlEnvio.Replace("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", "");
            xmlEnvio = xmlEnvio.Replace("<?xml version=\"1.0\"?>", "");

            Log.WriteLine("ENVIO alterado\r\n" + xmlEnvio);
            try
            {
                // Runs inside the try block, so network, parse and mapping failures all end in the
                // E99 reply. When the server answers with an HTTP error, Transmite returns that
                // error body. When there is no response at all, it returns an empty string, and
                // LoadXml then throws.
                string xmlResposta = Transmite(url, certificado, xmlEnvio, SOAP_ACTION_CONSULTA_LOTE);

                Log.WriteLine("RESPOSTA transmite\r\n" + xmlResposta);

                XmlDocument resp = new XmlDocument();
                resp.LoadXml(xmlResposta);
                // GetElementsByTagName searches the whole SOAP envelope by qualified name, so a
                // matching element at any depth counts. An error is assumed only when that element
                // has children.
                XmlNodeList listMesg = resp.GetElementsByTagName("ListaMensagemRetorno");
                if (listMesg.Count > 0 && listMesg[0].HasChildNodes)
                {
                    // Only the first Codigo and Mensagem in the document are reported, even when
                    // the service returns several messages. Both are escaped before being placed
                    // in the reply.
                    XmlNodeList listCodErr = resp.GetElementsByTagName("Codigo");
                    XmlNodeList listMsgErr = resp.GetElementsByTagName("Mensagem");
                    //Erro: monta XML de erro
                    resposta = "<ConsultarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Situacao>3</Situacao><ListaMensagemRetorno><MensagemRetorno><Codigo>" + SecurityElement.Escape(listCodErr[0].InnerText) + "</Codigo><Mensagem>" + SecurityElement.Escape(listMsgErr[0].InnerText) + "</Mensagem></MensagemRetorno></ListaMensagemRetorno></ConsultarLoteRpsResposta>";
                }
                else
                {
                    //Sucesso: Monta XML com nota autorizada completa

                    XmlNodeList numeroNFe = resp.GetElementsByTagName("nNFSe");
                    // The verification code is the Id attribute of the first infNFSe element. It
                    // stays "-" when there is no such element or it has no Id.
                    XmlNodeList infNFSeList = resp.GetElementsByTagName("infNFSe");
                    string cVerif = "-";
                    if (infNFSeList.Count > 0 && infNFSeList[0].Attributes["Id"] != null)
                        cVerif = infNFSeList[0].Attributes["Id"].Value;
                    XmlNodeList dtEmis = resp.GetElementsByTagName("dhEmi");
                    XmlNodeList numeroDPS = resp.GetElementsByTagName("nDPS");
                    XmlNodeList serie = resp.GetElementsByTagName("serie");
                    XmlNodeList opSimpNac = resp.GetElementsByTagName("opSimpNac");
                    // The "*" namespace argument matches the element by local name in any
                    // namespace. The inner XML of the first match is embedded verbatim as the
                    // NfseXml content.
                    XmlNodeList list = resp.GetElementsByTagName("ConsultarLoteRpsResposta","*");
                    // Returned verbatim in both success shapes below.
                    XmlNodeList situacao = resp.GetElementsByTagName("Situacao");

                    // The lot's status is the one the server reports, and 4 when it reports none.
                    string retStatus = situacao.Count > 0 ? situacao[0].InnerText : "4";

                    // A lot still being processed has no NFSe yet, so only its status is answered.
                    if (numeroNFe.Count == 0)
                    {
                        // For example, if the service reports Situacao 2 and has no nNFSe, the
                        // reply is just the root element holding <Situacao>2</Situacao>.
                        resposta = "<ConsultarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Situacao>" + retStatus + "</Situacao></ConsultarLoteRpsResposta>";
                        return;
                    }

                    // Every list here is read at index 0. If the reply lacks dhEmi, nDPS, serie,
                    // opSimpNac or the root reply element, the indexer yields null, and the
                    // resulting exception is turned into the E99 reply by the catch block. The
                    // single dhEmi value fills both DataEmissao elements and Competencia, while
                    // RPS Tipo and Status are always written as 1.
                    resposta = "<ConsultarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
                    "<Situacao>" + retStatus + "</Situacao>" +
                    "<ListaNfse>" +
                    "<CompNfse>" +
                    "<Nfse>" +
                    "<InfNfse>" +
                    "<Numero>" + numeroNFe[0].InnerText + "</Numero>" +
                    "<CodigoVerificacao>" + cVerif + "</CodigoVerificacao>" +
                    "<DataEmissao>" + dtEmis[0].InnerText + "</DataEmissao>" +
                    "<DeclaracaoPrestacaoServico>" +
                    "<InfDeclaracaoPrestacaoServico>" +
                    "<Rps>" +
                    "<IdentificacaoRps>" +
                    "<Numero>" + numeroDPS[0].InnerText + "</Numero>" +
                    "<Serie>" + serie[0].InnerText + "</Serie>" +
                    "<Tipo>1</Tipo>" +
                    "</IdentificacaoRps>" +
                    "<DataEmissao>" + dtEmis[0].InnerText + "</DataEmissao>" +
                    "<Status>1</Status>" +
                    "</Rps>" +
                    "<Competencia>" + dtEmis[0].InnerText + "</Competencia>" +
                    "<OptanteSimplesNacional>" + opSimpNac[0].InnerText + "</OptanteSimplesNacional>" +
                    "</InfDeclaracaoPrestacaoServico>" +
                    "</DeclaracaoPrestacaoServico>" +
                    "<NfseXml><![CDATA[" + list[0].InnerXml +
                    "]]></NfseXml>" +
                    "</InfNfse>" +
                    "</Nfse>" +
                    "</CompNfse>" +
                    "</ListaNfse>" +
                    "</ConsultarLoteRpsResposta>";
                }
            }
            catch (Exception erro)
            {
                //Falha Tecnica: monta XML de erro tecnico
                resposta = "<ConsultarLoteRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><Situacao>3</Situacao><ListaMensagemRetorno><MensagemRetorno><Codigo>E99</Codigo><Mensagem>" + SecurityElement.Escape(erro.Message) + "</Mensagem></MensagemRetorno></ListaMensagemRetorno></ConsultarLoteRpsResposta>";
            }
        }

        /// <summary>
        /// Queries one NFSe by its RPS identification, using the same serialize, strip, transmit
        /// and parse path as the lot query. The replies differ from the lot query in three ways:
        /// the error reply has no Situacao element, the success reply puts CompNfse directly under
        /// the root without ListaNfse or Situacao, and there is no status-only branch.
        /// </summary>
        public void BeltaroConsultarNfseRps(nfsetipos.BeltaroConsultarNfseRpsEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_tinusws_rtc BeltaroConsultarNfseRps " + VERSAO);

            // Builds only Prestador and the RPS number, series and type.
            ConsultarNfseRpsEnvio obj = ConverteConsultarNfseRpsEnvio(envio);

            Stream bfmem = new MemoryStream(512000);
            XmlSerializer serializer = new XmlSerializer(typeof(ConsultarNfseRpsEnvio));
            serializer.Serialize(bfmem, obj);
            bfmem.Seek(0, SeekOrigin.Begin);

            var data = new byte[bfmem.Length];
            bfmem.Read(data, 0, (int)bfmem.Length);

            string xmlEnvio = Encoding.UTF8.GetString(data);
            Log.WriteLine("ENVIO convertido\r\n" + xmlEnvio);

            xmlEnvio = xmlEnvio.Replace("xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", "");
            xmlEnvio = xmlEnvio.Replace("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", "");
            xmlEnvio = xmlEnvio.Replace("<?xml version=\"1.0\"?>", "");

            Log.WriteLine("ENVIO alterado\r\n" + xmlEnvio);
            try
            {
                // Uses the same error handling as the lot query: an HTTP error body is parsed as
                // the reply, and an empty result makes LoadXml throw into the E99 branch.
                string xmlResposta = Transmite(url, certificado, xmlEnvio, SOAP_ACTION_CONSULTA_NFSE_RPS);

                Log.WriteLine("RESPOSTA transmite\r\n" + xmlResposta);

                XmlDocument resp = new XmlDocument();
                resp.LoadXml(xmlResposta);
                XmlNodeList listMesg = resp.GetElementsByTagName("ListaMensagemRetorno");
                // When there are error messages, only the first Codigo and Mensagem are reported.
                if (listMesg.Count > 0 && listMesg[0].HasChildNodes)
                {
                    XmlNodeList listCodErr = resp.GetElementsByTagName("Codigo");
                    XmlNodeList listMsgErr = resp.GetElementsByTagName("Mensagem");
                    //Erro: monta XML de erro
                    resposta = "<ConsultarNfseRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>" + SecurityElement.Escape(listCodErr[0].InnerText) + "</Codigo><Mensagem>" + SecurityElement.Escape(listMsgErr[0].InnerText) + "</Mensagem></MensagemRetorno></ListaMensagemRetorno></ConsultarNfseRpsResposta>";
                }
                else
                {
                    //Sucesso: Monta XML com nota autorizada completa

                    XmlNodeList numeroNFe = resp.GetElementsByTagName("nNFSe");
                    XmlNodeList infNFSeList = resp.GetElementsByTagName("infNFSe");
                    string cVerif = "-";
                    if (infNFSeList.Count > 0 && infNFSeList[0].Attributes["Id"] != null)
                        cVerif = infNFSeList[0].Attributes["Id"].Value;
                    XmlNodeList dtEmis = resp.GetElementsByTagName("dhEmi");
                    XmlNodeList numeroDPS = resp.GetElementsByTagName("nDPS");
                    XmlNodeList serie = resp.GetElementsByTagName("serie");
                    XmlNodeList opSimpNac = resp.GetElementsByTagName("opSimpNac");
                    // Matched by local name in any namespace. The first match's inner XML is
                    // embedded verbatim inside CDATA.
                    XmlNodeList list = resp.GetElementsByTagName("ConsultarNfseRpsResposta", "*");

                    resposta = "<ConsultarNfseRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\">" +
                    "<CompNfse>" +
                    "<Nfse>" +
                    "<InfNfse>" +
                    "<Numero>" + numeroNFe[0].InnerText + "</Numero>" +
                    "<CodigoVerificacao>" + cVerif + "</CodigoVerificacao>" +
                    "<DataEmissao>" + dtEmis[0].InnerText + "</DataEmissao>" +
                    "<DeclaracaoPrestacaoServico>" +
                    "<InfDeclaracaoPrestacaoServico>" +
                    "<Rps>" +
                    "<IdentificacaoRps>" +
                    "<Numero>" + numeroDPS[0].InnerText + "</Numero>" +
                    "<Serie>" + serie[0].InnerText + "</Serie>" +
                    "<Tipo>1</Tipo>" +
                    "</IdentificacaoRps>" +
                    "<DataEmissao>" + dtEmis[0].InnerText + "</DataEmissao>" +
                    "<Status>1</Status>" +
                    "</Rps>" +
                    "<Competencia>" + dtEmis[0].InnerText + "</Competencia>" +
                    "<OptanteSimplesNacional>" + opSimpNac[0].InnerText + "</OptanteSimplesNacional>" +
                    "</InfDeclaracaoPrestacaoServico>" +
                    "</DeclaracaoPrestacaoServico>" +
                    "<NfseXml><![CDATA[" + list[0].InnerXml +
                    "]]></NfseXml>" +
                    "</InfNfse>" +
                    "</Nfse>" +
                    "</CompNfse>" +
                    "</ConsultarNfseRpsResposta>";
                }
            }
            catch (Exception erro)
            {
                //Falha Tecnica: monta XML de erro tecnico
                resposta = "<ConsultarNfseRpsResposta xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><ListaMensagemRetorno><MensagemRetorno><Codigo>E99</Codigo><Mensagem>" + SecurityElement.Escape(erro.Message) + "</Mensagem></MensagemRetorno></ListaMensagemRetorno></ConsultarNfseRpsResposta>";
            }
        }

        /// <summary>
        /// Logs the call and answers with the standard not-implemented reply; nothing is sent to
        /// the service.
        /// </summary>
        public void BeltaroConsultarNfse(nfsetipos.BeltaroConsultarNfseEnvio envio, string url, X509Certificate2 certificado, ref string resposta)
        {
            Log.WriteLine("plugin_tinusws_rtc BeltaroConsultarNfse " + VERSAO);
            resposta = Rotinas.OperacaoNaoImplementada("ConsultarNfse");
        }

        /// <summary>
        /// Maps a generic lot into the synchronous-submission proxy type, one declaration per RPS.
        /// Lot Id, number, registration and count are copied, and the layout version is fixed at
        /// "2.03". Any exception from the helper converters or the IBSCBS check escapes to the
        /// caller, so the whole lot fails rather than one RPS being skipped.
        /// </summary>
        public proxy_tinusws_rtc.EnviarLoteRpsSincronoEnvio ConverteEnviarLoteRpsEnvioSincrono(nfsetipos.BeltaroEnviarLoteRpsEnvio orig)
        {
            EnviarLoteRpsSincronoEnvio obj = new EnviarLoteRpsSincronoEnvio();
            obj.LoteRps = new tcLoteRps();
            obj.LoteRps.Id = orig.EnviarLoteRpsEnvio.LoteRps.Id;
            obj.LoteRps.versao = "2.03";
            obj.LoteRps.NumeroLote = orig.EnviarLoteRpsEnvio.LoteRps.NumeroLote;
            obj.LoteRps.CpfCnpj = ConverteCpfCnpj(orig.EnviarLoteRpsEnvio.LoteRps.CpfCnpj);

            obj.LoteRps.InscricaoMunicipal = orig.EnviarLoteRpsEnvio.LoteRps.InscricaoMunicipal;
            obj.LoteRps.QuantidadeRps = orig.EnviarLoteRpsEnvio.LoteRps.QuantidadeRps;
            // The array is sized from the declared QuantidadeRps, and the loop reads source
            // entries 0 to QuantidadeRps-1, so the source list must hold at least that many RPS.
            obj.LoteRps.ListaRps = new tcDeclaracaoPrestacaoServico[obj.LoteRps.QuantidadeRps];
            for (int curNota = 0; curNota < obj.LoteRps.QuantidadeRps; curNota++)
            {
                obj.LoteRps.ListaRps[curNota] = new tcDeclaracaoPrestacaoServico();
                obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico = new tcInfDeclaracaoPrestacaoServico();
                tcInfDeclaracaoPrestacaoServico bsDeclaracaoRps = obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico;
                nfsetipos.tcInfDeclaracaoPrestacaoServico orDeclaracaoRps = orig.EnviarLoteRpsEnvio.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico;
                bsDeclaracaoRps.Rps = new tcInfRps();
                tcInfRps bsRps = bsDeclaracaoRps.Rps;
                nfsetipos.tcInfRps orRps = orDeclaracaoRps.Rps;
                bsDeclaracaoRps.Competencia = orDeclaracaoRps.Competencia;
                bsDeclaracaoRps.Servico = new tcDadosServico();
                tcDadosServico bsServico = bsDeclaracaoRps.Servico;
                nfsetipos.tcDadosServico orServico = orDeclaracaoRps.Servico;
                // Rps
                bsDeclaracaoRps.Id = orRps.Id;
                bsRps.IdentificacaoRps = new tcIdentificacaoRps();
                bsRps.IdentificacaoRps.Numero = orRps.IdentificacaoRps.Numero;
                bsRps.IdentificacaoRps.Serie = orRps.IdentificacaoRps.Serie;
                bsRps.IdentificacaoRps.Tipo = orRps.IdentificacaoRps.Tipo;
                bsRps.DataEmissao = orRps.DataEmissao;
                bsRps.Status = orRps.Status;
                // A substituted RPS is never sent, whatever the source holds.
                bsRps.RpsSubstituido = null;
                // Declaracao Rps
                bsDeclaracaoRps.RegimeEspecialTributacaoSpecified = orDeclaracaoRps.RegimeEspecialTributacaoSpecified;
                bsDeclaracaoRps.RegimeEspecialTributacao = orDeclaracaoRps.RegimeEspecialTributacao;
                bsDeclaracaoRps.OptanteSimplesNacional = orDeclaracaoRps.OptanteSimplesNacional;
                bsDeclaracaoRps.IncentivoFiscal = orDeclaracaoRps.IncentivoFiscal;
                // Servico
                bsServico.Valores = new tcValoresDeclaracaoServico();
                tcValoresDeclaracaoServico bsValores = bsServico.Valores;
                nfsetipos.tcValoresDeclaracaoServico orValores = orServico.Valores;
                bsValores.ValorServicos = orValores.ValorServicos;
                bsValores.ValorDeducoes = orValores.ValorDeducoes;
                bsValores.ValorDeducoesSpecified = orValores.ValorDeducoesSpecified;
                bsValores.ValorPis = orValores.ValorPis;
                bsValores.ValorPisSpecified = orValores.ValorPisSpecified;
                bsValores.ValorCofins = orValores.ValorCofins;
                bsValores.ValorCofinsSpecified = orValores.ValorCofinsSpecified;
                bsValores.ValorInss = orValores.ValorInss;
                bsValores.ValorInssSpecified = orValores.ValorInssSpecified;
                bsValores.ValorIr = orValores.ValorIr;
                bsValores.ValorIrSpecified = orValores.ValorIrSpecified;
                bsValores.ValorCsll = orValores.ValorCsll;
                bsValores.ValorCsllSpecified = orValores.ValorCsllSpecified;
                bsValores.OutrasRetencoes = orValores.OutrasRetencoes;
                bsValores.OutrasRetencoesSpecified = orValores.OutrasRetencoesSpecified;
                bsValores.ValorIss = orValores.ValorIss;
                bsValores.ValorIssSpecified = orValores.ValorIssSpecified;
                bsValores.Aliquota = orValores.Aliquota;
                bsValores.AliquotaSpecified = orValores.AliquotaSpecified;
                bsValores.DescontoIncondicionado = orValores.DescontoIncondicionado;
                bsValores.DescontoIncondicionadoSpecified = orValores.DescontoIncondicionadoSpecified;
                bsValores.DescontoCondicionado = orValores.DescontoCondicionado;
                bsValores.DescontoCondicionadoSpecified = orValores.DescontoCondicionadoSpecified;
                bsServico.IssRetido = orServico.IssRetido;
                bsServico.ResponsavelRetencao = orServico.ResponsavelRetencao;
                // Throws InvalidOperationException for a code with no matching enum member, which
                // aborts the conversion of the whole lot.
                bsServico.ItemListaServico = ConverteItemListaDeServico(orServico.ItemListaServico);
                bsServico.CodigoCnaeSpecified = orServico.CodigoCnaeSpecified;
                bsServico.CodigoCnae = orServico.CodigoCnae;
                bsServico.CodigoTributacaoMunicipio = orServico.CodigoTributacaoMunicipio;
                bsServico.Discriminacao = orServico.Discriminacao;
                bsServico.CodigoMunicipio = orServico.CodigoMunicipio;
                bsServico.CodigoPais = orServico.CodigoPais;
                bsServico.ExigibilidadeISS = orServico.ExigibilidadeISS;
                // The incidence municipality is sent only for ExigibilidadeISS 1, 6 or 7, and then
                // it is the service's CodigoMunicipio. For example, a value of 3 leaves
                // MunicipioIncidenciaSpecified false, so the element is not serialized.
                bsServico.MunicipioIncidenciaSpecified = false;
                if (orServico.ExigibilidadeISS == 1 || orServico.ExigibilidadeISS == 6 || orServico.ExigibilidadeISS == 7)
                {
                    bsServico.MunicipioIncidenciaSpecified = true;
                    bsServico.MunicipioIncidencia = orServico.CodigoMunicipio;
                }
                bsServico.NumeroProcesso = orServico.NumeroProcesso;
                // Prestador
                bsDeclaracaoRps.Prestador = new tcIdentificacaoPrestador();
                bsDeclaracaoRps.Prestador.CpfCnpj = ConverteCpfCnpj(orDeclaracaoRps.Prestador.CpfCnpj);
                bsDeclaracaoRps.Prestador.InscricaoMunicipal = orDeclaracaoRps.Prestador.InscricaoMunicipal;
                // Tomador
                bsDeclaracaoRps.Tomador = new tcDadosTomador();
                tcDadosTomador bsTomador = bsDeclaracaoRps.Tomador;
                nfsetipos.tcDadosTomador orTomador = orDeclaracaoRps.Tomador;
                // The identification block is created only when the source has one. Inside it, any
                // CPF/CNPJ choice other than Cnpj is written as Cpf.
                if (orTomador.IdentificacaoTomador != null)
                {
                    bsTomador.IdentificacaoTomador = new tcIdentificacaoTomador();
                    nfsetipos.tcCpfCnpj orCpfCnpj = orTomador.IdentificacaoTomador.CpfCnpj;
                    if (orCpfCnpj != null)
                    {
                        bsTomador.IdentificacaoTomador.CpfCnpj = new proxy_tinusws_rtc.tcCpfCnpj();
                        if (orCpfCnpj.ItemElementName == nfsetipos.ItemChoiceType.Cnpj)
                        {
                            bsTomador.IdentificacaoTomador.CpfCnpj.Cnpj = orCpfCnpj.Item;
                        }
                        else
                        {
                            bsTomador.IdentificacaoTomador.CpfCnpj.Cpf = orCpfCnpj.Item;
                        }
                    }
                    bsTomador.IdentificacaoTomador.InscricaoMunicipal = orTomador.IdentificacaoTomador.InscricaoMunicipal;
                }
                // The company name is copied with or without an identification block.
                bsTomador.RazaoSocial = orTomador.RazaoSocial;
                if (orTomador.Endereco != null)
                {
                    bsTomador.Endereco = new tcEndereco();
                    bsTomador.Endereco.Endereco = orTomador.Endereco.Endereco;
                    bsTomador.Endereco.Numero = orTomador.Endereco.Numero;
                    bsTomador.Endereco.Complemento = orTomador.Endereco.Complemento;
                    bsTomador.Endereco.Bairro = orTomador.Endereco.Bairro;
                    bsTomador.Endereco.CodigoMunicipioSpecified = orTomador.Endereco.CodigoMunicipioSpecified;
                    bsTomador.Endereco.CodigoMunicipio = orTomador.Endereco.CodigoMunicipio;
                    // An unknown or missing state abbreviation becomes AC; see ConverterUF.
                    bsTomador.Endereco.Uf = ConverterUF(orTomador.Endereco.Uf);
                    // Country code and CEP are copied only when the service's CodigoPais is set
                    // and, after trimming, differs from "1058". When CodigoPais is null or "1058",
                    // neither element is filled.
                    if (bsServico.CodigoPais != null && bsServico.CodigoPais.Trim() != "1058")
                    {
                        bsTomador.Endereco.CodigoPais = orTomador.Endereco.CodigoPais.ToString();
                        bsTomador.Endereco.Cep = orTomador.Endereco.Cep;
                    }
                }
                if (orTomador.Contato != null)
                {
                    bsTomador.Contato = new tcContato();
                    bsTomador.Contato.Telefone = orTomador.Contato.Telefone;
                    bsTomador.Contato.Email = orTomador.Contato.Email;
                }
                // Intermediario de Servico - NAO EXISTE NO LEIAUTE DO TINUS
                bsDeclaracaoRps.Intermediario = null;

                // The IBSCBS group is built only when the source declaration has one; otherwise it
                // stays unset.
                if (orDeclaracaoRps.IBSCBS != null)
                {
                    obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico.IBSCBS = new TCRTCInfoIBSCBS();
                    // The purpose is always Item0, whatever the source holds.
                    obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico.IBSCBS.finNFSe = proxy_tinusws_rtc.TSRTCFinNFSe.Item0;
                    obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico.IBSCBS.cIndOp = orDeclaracaoRps.IBSCBS.cIndOp;
                    // Only "0" maps to Item0; any other text maps to Item1. For example, "2" gives
                    // Item1. indFinal below uses the same rule and is always marked as specified.
                    obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico.IBSCBS.indDest = orDeclaracaoRps.IBSCBS.indDest.Equals("0") ? TSRTCIndDest.Item0 : TSRTCIndDest.Item1;
                    obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico.IBSCBS.indFinalSpecified = true;
                    obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico.IBSCBS.indFinal = orDeclaracaoRps.IBSCBS.indFinal.Equals("0") ? TSRTCIndFinal.Item0 : TSRTCIndFinal.Item1;

                    // Recipient data is sent only when indDest is exactly "1" and the source has a
                    // recipient. In every other case, including "2", dest is omitted.
                    if (orDeclaracaoRps.IBSCBS.indDest.Equals("1") && orDeclaracaoRps.IBSCBS.dest != null)
                    {
                        TCRTCInfoDest dest = new TCRTCInfoDest();

                        // Only the identifier that matches the source choice is filled. For
                        // cNaoNIF, the fixed reason Item0 is sent instead of a source value.
                        switch (orDeclaracaoRps.IBSCBS.dest.ItemElementName)
                        {
                            case nfsetipos.tcTipoDocumentoIdentificacao.CNPJ:
                                dest.CNPJ = orDeclaracaoRps.IBSCBS.dest.Item;
                                break;
                            case nfsetipos.tcTipoDocumentoIdentificacao.CPF:
                                dest.CPF = orDeclaracaoRps.IBSCBS.dest.Item;
                                break;
                            case nfsetipos.tcTipoDocumentoIdentificacao.NIF:
                                dest.NIF = orDeclaracaoRps.IBSCBS.dest.Item;
                                break;
                            case nfsetipos.tcTipoDocumentoIdentificacao.cNaoNIF:
                                dest.cNaoNIF = proxy_tinusws_rtc.TSCodNaoNIF.Item0;
                                break;
                        }

                        if (orDeclaracaoRps.IBSCBS.dest.end != null)
                        {
                            TCEnderecoNac endereco = new TCEnderecoNac
                            {
                                nro = orDeclaracaoRps.IBSCBS.dest.end.nro,
                                xBairro = orDeclaracaoRps.IBSCBS.dest.end.xBairro,
                                xCpl = orDeclaracaoRps.IBSCBS.dest.end.xCpl,
                                xLgr = orDeclaracaoRps.IBSCBS.dest.end.xLgr
                            };

                            // An ItemEndExt choice is treated as a foreign address. Any other
                            // choice is cast to a national address, and the cast throws if the
                            // item is a different type.
                            if (orDeclaracaoRps.IBSCBS.dest.end.ItemElementName == nfsetipos.tcEndChoice.ItemEndExt)
                            {
                                var endExt = (nfsetipos.tcEndExt)orDeclaracaoRps.IBSCBS.dest.end.Item;
                                endereco.endExt = new TCEnderExt
                                {
                                    cPais = endExt.cPais,
                                    cEndPost = endExt.cEndPost,
                                    xCidade = endExt.xCidade,
                                    xEstProvReg = endExt.xEstProvReg
                                };
                            }
                            else
                            {
                                var endNac = (nfsetipos.tcEndNac)orDeclaracaoRps.IBSCBS.dest.end.Item;
                                endereco.endNac = new TCEnderNac
                                {
                                    cMun = endNac.cMun,
                                    CEP = endNac.CEP
                                };
                            }

                            dest.end = endereco;
                        }

                        dest.email = orDeclaracaoRps.IBSCBS.dest.email;
                        dest.fone = orDeclaracaoRps.IBSCBS.dest.fone;
                        dest.xNome = orDeclaracaoRps.IBSCBS.dest.xNome;

                        obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico.IBSCBS.dest = dest;
                    }

                    // These containers are created before the check below, so a failing check
                    // leaves a partially built object that is never returned.
                    obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico.IBSCBS.valores = new TCRTCInfoValoresIBSCBS();
                    obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico.IBSCBS.valores.trib = new TCRTCInfoTributosIBSCBS();
                    obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico.IBSCBS.valores.trib.gIBSCBS = new TCRTCInfoTributosSitClas();


                    // A present IBSCBS group without valores stops the conversion of the whole lot
                    // with InvalidOperationException.
                    if (orDeclaracaoRps.IBSCBS.valores == null)
                        throw new InvalidOperationException("O campo Valores do Grupo IBSCBS é obrigatório");


                    // Only CST and cClassTrib are carried over from the source tax group.
                    obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico.IBSCBS.valores.trib.gIBSCBS.CST = orDeclaracaoRps.IBSCBS.valores.trib.gIBSCBS.CST;
                    obj.LoteRps.ListaRps[curNota].InfDeclaracaoPrestacaoServico.IBSCBS.valores.trib.gIBSCBS.cClassTrib = orDeclaracaoRps.IBSCBS.valores.trib.gIBSCBS.cClassTrib;
                }
            }
            return obj;
        }

        /// <summary>
        /// Maps the lot query to the provider identification plus protocol; a null source section
        /// throws NullReferenceException.
        /// </summary>
        public ConsultarLoteRpsEnvio ConverteConsultarLoteRpsEnvio(nfsetipos.BeltaroConsultarLoteRpsEnvio orig)
        {
            ConsultarLoteRpsEnvio obj = new ConsultarLoteRpsEnvio();
            obj.Prestador = new proxy_tinusws_rtc.tcIdentificacaoPrestador();
            obj.Prestador.CpfCnpj = ConverteCpfCnpj(orig.ConsultarLoteRpsEnvio.Prestador.CpfCnpj);
            obj.Prestador.InscricaoMunicipal = orig.ConsultarLoteRpsEnvio.Prestador.InscricaoMunicipal;
            obj.Protocolo = orig.ConsultarLoteRpsEnvio.Protocolo;
            return obj;
        }

        /// <summary>
        /// Maps the RPS query to provider identification plus the RPS number, series and type,
        /// copied unchanged.
        /// </summary>
        public ConsultarNfseRpsEnvio ConverteConsultarNfseRpsEnvio(nfsetipos.BeltaroConsultarNfseRpsEnvio orig)
        {
            ConsultarNfseRpsEnvio obj = new ConsultarNfseRpsEnvio();
            obj.Prestador = new tcIdentificacaoPrestador();
            obj.Prestador.CpfCnpj = ConverteCpfCnpj(orig.ConsultarNfseRpsEnvio.Prestador.CpfCnpj);
            obj.Prestador.InscricaoMunicipal = orig.ConsultarNfseRpsEnvio.Prestador.InscricaoMunicipal;
            obj.IdentificacaoRps = new tcIdentificacaoRps();
            obj.IdentificacaoRps.Numero = orig.ConsultarNfseRpsEnvio.IdentificacaoRps.Numero;
            obj.IdentificacaoRps.Serie = orig.ConsultarNfseRpsEnvio.IdentificacaoRps.Serie;
            obj.IdentificacaoRps.Tipo = orig.ConsultarNfseRpsEnvio.IdentificacaoRps.Tipo;
            return obj;
        }

        /// <summary>
        /// Builds a cancellation request. The NFSe identification is copied from the source, and
        /// chave fills ADNChave. CodigoCancelamentoSpecified is forced to true, so the code is
        /// always serialized, even when it is 0.
        /// </summary>
        public CancelarNfseEnvio ConverteCancelarNfseEnvio(nfsetipos.BeltaroCancelarNfseEnvio orig, string chave)
        {
            CancelarNfseEnvio obj = new CancelarNfseEnvio();
            obj.Pedido = new tcPedidoCancelamento();
            obj.Pedido.InfPedidoCancelamento = new tcInfPedidoCancelamento();
            obj.Pedido.InfPedidoCancelamento.Id = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.Id;
            obj.Pedido.InfPedidoCancelamento.IdentificacaoNfse = new tcIdentificacaoNfse();
            obj.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj = ConverteCpfCnpj(orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CpfCnpj);

            obj.Pedido.InfPedidoCancelamento.IdentificacaoNfse.InscricaoMunicipal = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.InscricaoMunicipal;
            obj.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.Numero;
            obj.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CodigoMunicipio = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.IdentificacaoNfse.CodigoMunicipio;
            obj.Pedido.InfPedidoCancelamento.CodigoCancelamento = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.CodigoCancelamento;
            obj.Pedido.InfPedidoCancelamento.CodigoCancelamentoSpecified = true;
            obj.Pedido.InfPedidoCancelamento.ADNChave = chave;
            // Cancellation code 1 maps to reason 1 (error in issuing) and any other code to 2. This
            // must stay in step with the text chosen for ADNMotivo on the next line.
            obj.Pedido.InfPedidoCancelamento.ADNCodMotivo = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.CodigoCancelamento == 1 ? TSCodJustCanc.Item1 : TSCodJustCanc.Item2;
            obj.Pedido.InfPedidoCancelamento.ADNMotivo = orig.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.CodigoCancelamento == 1 ? "Erro na Emissao" : "Servico nao prestado";            
            return obj;
        }

        /// <summary>
        /// Throws InvalidOperationException for any code that does not form an enum member name,
        /// and a null item throws at Replace. For example, "14.01" becomes "Item1401" and succeeds
        /// only if that member exists.
        /// </summary>
        public static proxy_tinusws_rtc.tsItemListaServico ConverteItemListaDeServico(string item)
        {
            // Converte string inputada (ex: "1.01") em Enum (ex: Item101)
            // 1. Remove pontos (1.01 -> 101)
            string sSemPontos = item.Replace(".", "");

            // 2. Adiciona prefixo "Item" (101 -> Item101)
            string sEnumString = "Item" + sSemPontos;

            // 3. Tenta converter
            if (Enum.TryParse(sEnumString, out proxy_tinusws_rtc.tsItemListaServico itemEnum))
            {
                return itemEnum;
            }

            // 4. Falha: lança exceção
            throw new InvalidOperationException($"ItemListaServico inválido: {item}");
        }

        // The provider's document goes in the element its choice names, Cpf or Cnpj.
        private static proxy_tinusws_rtc.tcCpfCnpj ConverteCpfCnpj(nfsetipos.tcCpfCnpj orig)
        {
            // Any choice value other than Cpf is written as Cnpj.
            return orig.ItemElementName == nfsetipos.ItemChoiceType.Cpf ? new proxy_tinusws_rtc.tcCpfCnpj() { Cpf = orig.Item } : new proxy_tinusws_rtc.tcCpfCnpj() { Cnpj = orig.Item };
        }

        /// <summary>
        /// Parses the abbreviation as an enum member name with the default case-sensitive matching.
        /// When parsing fails, including for null, it logs the fallback and returns AC instead of
        /// throwing, so a wrong state is sent silently.
        /// </summary>
        public static tsUf ConverterUF(string sigla)
        {
            tsUf estado;
            if (Enum.TryParse(sigla, out estado))
                return estado;
            else
            {
                Log.WriteLine("[ConverterUF]Retornado valor default " + tsUf.AC);
                return tsUf.AC;
            }
        }

        /// <summary>
        /// Converte valores decimais para string usando cultura invariante.
        /// Garante ponto (.) como separador sem depender da cultura do servidor.
        /// </summary>
        public static string ToInvariantCulture(decimal? valor)
        {
            // A null value gives an empty string, and 1234.5m gives "1234.5" whatever the server
            // culture.
            return valor.HasValue ? valor.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
        }

        /// <summary>
        /// Posts one SOAP request and returns the response body as text. It sets the allowed TLS
        /// versions and the certificate callback globally on every call. An HTTP error that has a
        /// response returns that body, which is often a SOAP fault, and a failure with no response
        /// returns an empty string. Any other exception is logged and rethrown.
        /// </summary>
        public static string Transmite(string url, System.Security.Cryptography.X509Certificates.X509Certificate2 certificado, string xmlEnvio, string soapAction)
        {
            // These settings are static, so they apply to every later HttpWebRequest in the
            // process, not only to this one.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = ValidaCertificado;

            // Monta o SOAP Envelope
            string xmlSoap = MontarSoap(xmlEnvio);

            try
            {
                HttpWebRequest requisicao = (HttpWebRequest)WebRequest.Create(url);
                requisicao.Method = "POST";
                requisicao.ContentType = "text/xml; charset=utf-8";
                requisicao.Headers.Add("SOAPAction", soapAction);
                requisicao.Accept = "text/xml";

                // Vincula certificado A1
                if (certificado != null)
                {
                    // Without a certificate, the request is sent without client authentication.
                    requisicao.ClientCertificates.Add(certificado);
                }

                // The length is taken from the encoded bytes, not from the string, because
                // accented characters take more than one byte in UTF-8.
                byte[] arrayEnvio = Encoding.UTF8.GetBytes(xmlSoap);
               

                // Define tamanho
                requisicao.ContentLength = arrayEnvio.Length;

                // Escreve no stream
                using (Stream streamEnvio = requisicao.GetRequestStream())
                {
                    streamEnvio.Write(arrayEnvio, 0, arrayEnvio.Length);
                }

                // Recebe resposta
                string resposta;
                // The response is always decoded as UTF-8, whatever charset the server declares.
                using (HttpWebResponse respostaServico = (HttpWebResponse)requisicao.GetResponse())
                using (StreamReader streamLeitura = new StreamReader(respostaServico.GetResponseStream(), Encoding.UTF8))
                    resposta = streamLeitura.ReadToEnd();


                return resposta; // vai retornar XML SOAP da Tinus
            }
            catch (WebException webEx)
            {
                Log.WriteLine("ERRO: " + webEx.ToString()); 
                string erroDetalhado = "";
                // Response is null for failures such as timeouts or name resolution errors, and an
                // empty string is then returned.
                if (webEx.Response != null)
                {
                    using (HttpWebResponse errorResponse = (HttpWebResponse)webEx.Response)
                    using (StreamReader leitor = new StreamReader(errorResponse.GetResponseStream()))
                        erroDetalhado = leitor.ReadToEnd();
                }
                return erroDetalhado;
            }
            catch (Exception ex)
            {
                Log.WriteLine("[Transmite] Erro ao transmitir dados: " + ex.Message);
                // Rethrown with its original stack; the query operations turn it into their E99
                // reply.
                throw;
            }
        }

        /// <summary>
        /// Wraps the already serialized body in a SOAP 1.1 envelope with an empty header. The body
        /// is inserted verbatim without escaping, so it must be well-formed XML with no declaration
        /// of its own. The complete envelope is logged before it is returned.
        /// </summary>
        public static string MontarSoap(string xmlInterno)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            // The nfse prefix is declared here, but the serialized body uses its own default
            // namespace.
            sb.Append("<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:nfse=\"http://nfse.abrasf.org.br\">");
            sb.Append("<soapenv:Header/>");

            sb.Append("<soapenv:Body>");

            sb.Append(xmlInterno);

            sb.Append("</soapenv:Body></soapenv:Envelope>");


            Log.WriteLine("[MontarSoap] SOAP Montado:\n" + sb.ToString());

            return sb.ToString();
        }

        private string FormataNumero(string psnumero)
        {
            if(psnumero.Length <= 9)
                return psnumero;
            
            return psnumero.Substring(4).TrimStart('0');
        }

    }
}
