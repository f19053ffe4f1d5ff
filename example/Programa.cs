// Example host: does the host NFSe program's part for one request envelope.
// Usage: example.exe ENVELOPE.xml [URL]; without a URL it takes the plug-in's test URL.
using nfsecomum;
using System;
using System.Xml;
using System.Xml.Serialization;

namespace example
{
    /// <summary>
    /// Static entry point for a console run: it builds the plug-in, prints its version line, then
    /// prints the answer string the plug-in wrote for the one envelope.
    /// </summary>
    public static class Programa
    {
        /// <summary>
        /// args[0] is required: with no arguments the last line throws IndexOutOfRangeException
        /// after the version has been printed.
        /// </summary>
        public static void Main(string[] args)
        {
            IPluginSolucao plugin = new plugins.plugin_tinusws_rtc();
            string versao = null, producao = null, homologacao = null;
            // Versao and RetornaURLs answer through their ref arguments, so these nulls are only
            // starting values.
            plugin.Versao(ref versao);
            plugin.RetornaURLs(ref producao, ref homologacao);
            Console.WriteLine("Versao " + versao);
            Console.WriteLine(Executa(plugin, Le(args[0]), args.Length > 1 ? args[1] : homologacao));
        }

        // Reads a host envelope into the nfsetipos type that its root element names.
        public static object Le(string arquivo)
        {
            XmlDocument documento = new XmlDocument();
            documento.Load(arquivo);
            // The type name is nfsetipos plus the root element's name as written, e.g. a root
            // BeltaroCancelarNfseEnvio looks up nfsetipos.BeltaroCancelarNfseEnvio in the assembly
            // holding BeltaroConsultarNfseEnvio; a root with no such type gives null from GetType.
            Type tipo = typeof(nfsetipos.BeltaroConsultarNfseEnvio).Assembly.GetType("nfsetipos." + documento.DocumentElement.Name);
            return new XmlSerializer(tipo).Deserialize(new XmlNodeReader(documento));
        }

        /// <summary>
        /// The envelope's runtime type picks the plug-in operation, and each call gets a null
        /// certificate; an envelope of any other type leaves resposta null, which Main prints as an
        /// empty line.
        /// </summary>
        public static string Executa(IPluginSolucao plugin, object envio, string url)
        {
            string resposta = null;
            switch (envio)
            {
                case nfsetipos.BeltaroEnviarLoteRpsEnvio lote: plugin.BeltaroEnviarLoteRps(lote, url, null, ref resposta); break;
                case nfsetipos.BeltaroConsultarLoteRpsEnvio consultaLote: plugin.BeltaroConsultarLoteRps(consultaLote, url, null, ref resposta); break;
                case nfsetipos.BeltaroConsultarNfseRpsEnvio consultaRps: plugin.BeltaroConsultarNfseRps(consultaRps, url, null, ref resposta); break;
                case nfsetipos.BeltaroConsultarNfseEnvio consultaNfse: plugin.BeltaroConsultarNfse(consultaNfse, url, null, ref resposta); break;
                case nfsetipos.BeltaroCancelarNfseEnvio cancelamento: plugin.BeltaroCancelarNfse(cancelamento, url, null, ref resposta); break;
            }
            return resposta;
        }
    }
}
