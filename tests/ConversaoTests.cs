/*
 * Loads sample envelopes from the "envelopes" folder beside the test binaries and runs them
 * through the plugin's conversion methods. It serializes each result with XmlSerializer and checks
 * single values by XPath in the ABRASF namespace. Lote is the usual entry: it loads the batch
 * envelope, lets a test edit the RPS declarations before conversion, and returns the synchronous
 * batch as XML. Envelope and Valor are also used by TrabalhosTests through using static.
 */
using example;
using nfsetipos;
using plugins;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Xunit;

// The conversion rules the jobs rest on, read from the XML that XmlSerializer writes.
public class ConversaoTests
{
    /// <summary>
    /// One plugin instance serves every instance-method test here; the static converters are called
    /// on the type itself.
    /// </summary>
    static readonly plugin_tinusws_rtc plugin = new plugin_tinusws_rtc();

    internal static T Envelope<T>(string nome)
    {
        // For example, "EnviarLoteRps" reads envelopes/EnviarLoteRps.xml; the cast throws if
        // Programa.Le returns a different type than T.
        return (T)Programa.Le(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "envelopes", nome + ".xml"));
    }

    internal static string Valor(XmlDocument documento, string caminho)
    {
        XmlNamespaceManager ns = new XmlNamespaceManager(documento.NameTable);
        // Every element in a path must carry the n: prefix, because an unprefixed name would match
        // only elements with no namespace.
        ns.AddNamespace("n", "http://www.abrasf.org.br/nfse.xsd");
        // Gives null when nothing matches, which tests pair with Assert.Null to prove an element
        // is absent; for an attribute path it gives the attribute's value.
        return documento.SelectSingleNode(caminho, ns)?.InnerText;
    }

    static XmlDocument Xml(object obj)
    {
        StringWriter texto = new StringWriter();
        // Uses the runtime type of obj, so the XML carries that type's members even when the
        // declared type is object.
        new XmlSerializer(obj.GetType()).Serialize(texto, obj);
        XmlDocument documento = new XmlDocument();
        documento.LoadXml(texto.ToString());
        return documento;
    }

    static XmlDocument Lote(Action<tcInfDeclaracaoPrestacaoServico[]> ajuste = null)
    {
        BeltaroEnviarLoteRpsEnvio envio = Envelope<BeltaroEnviarLoteRpsEnvio>("EnviarLoteRps");
        // The action gets the declarations in list order, so rps[0] is the first RPS; it runs
        // before conversion so its edits reach the output.
        ajuste?.Invoke(Array.ConvertAll(envio.EnviarLoteRpsEnvio.LoteRps.ListaRps, rps => rps.InfDeclaracaoPrestacaoServico));
        return Xml(plugin.ConverteEnviarLoteRpsEnvioSincrono(envio));
    }

    [Fact]
    public void LoteDeDuasRps_NoLeiauteAbrasf_ComCpfOuCnpjDoTomador()
    {
        XmlDocument lote = Lote();
        // The converted batch is tagged with layout version 2.03.
        Assert.Equal("2.03", Valor(lote, "/n:EnviarLoteRpsSincronoEnvio/n:LoteRps/@versao"));
        Assert.Equal("1.01", Valor(lote, "//n:ListaRps/n:Rps[1]//n:Servico/n:ItemListaServico"));
        Assert.Equal("SP", Valor(lote, "//n:ListaRps/n:Rps[1]//n:Tomador/n:Endereco/n:Uf"));
        Assert.Equal("12345678909", Valor(lote, "//n:ListaRps/n:Rps[1]//n:Tomador//n:Cpf"));
        Assert.Equal("11222333000181", Valor(lote, "//n:ListaRps/n:Rps[2]//n:Tomador//n:Cnpj"));
        // The second taker has only a CNPJ, so no Cpf element is written for it.
        Assert.Null(Valor(lote, "//n:ListaRps/n:Rps[2]//n:Tomador//n:Cpf"));
    }

    [Theory]
    [InlineData(1, "3550308")]
    [InlineData(2, null)]
    public void MunicipioIncidencia_SoParaExigibilidade1_6e7(sbyte exigibilidade, string esperado)
    {
        // Exigibilidade 1 yields incidence municipality 3550308, while 2 yields no
        // MunicipioIncidencia element at all.
        XmlDocument lote = Lote(rps => rps[0].Servico.ExigibilidadeISS = exigibilidade);
        Assert.Equal(esperado, Valor(lote, "//n:ListaRps/n:Rps[1]//n:MunicipioIncidencia"));
    }

    [Fact]
    public void GrupoIbsCbs_DestComEnderecoNacionalOuExterior_ValoresObrigatorio()
    {
        XmlDocument nacional = Lote();
        Assert.Equal("11222333000181", Valor(nacional, "//n:IBSCBS/n:dest/n:CNPJ"));
        Assert.Null(Valor(nacional, "//n:IBSCBS/n:dest/n:cNaoNIF"));
        Assert.Equal("3304557", Valor(nacional, "//n:IBSCBS/n:dest/n:end/n:endNac/n:cMun"));
        Assert.Equal("000001", Valor(nacional, "//n:IBSCBS/n:valores/n:trib/n:gIBSCBS/n:cClassTrib"));

        XmlDocument exterior = Lote(rps =>
        {
            // The choice name and Item are set together so the serializer writes endExt in place
            // of endNac.
            rps[1].IBSCBS.dest.end.ItemElementName = tcEndChoice.ItemEndExt;
            rps[1].IBSCBS.dest.end.Item = new tcEndExt { cPais = "US", xCidade = "Miami" };
        });
        Assert.Equal("US", Valor(exterior, "//n:IBSCBS/n:dest/n:end/n:endExt/n:cPais"));
        Assert.Null(Valor(exterior, "//n:IBSCBS/n:dest/n:end/n:endNac"));

        // A second RPS with no valores group makes the conversion throw rather than write an
        // incomplete IBSCBS group.
        Assert.Throws<InvalidOperationException>(() => Lote(rps => rps[1].IBSCBS.valores = null));
    }

    [Fact]
    public void ItemDeServicoDesconhecido_Recusado()
    {
        Assert.Throws<InvalidOperationException>(() => plugin_tinusws_rtc.ConverteItemListaDeServico("99.99"));
    }

    [Fact]
    public void UfDesconhecida_ViraAC()
    {
        // An unknown state code falls back to AC instead of throwing.
        Assert.Equal(proxy_tinusws_rtc.tsUf.AC, plugin_tinusws_rtc.ConverterUF("XX"));
    }

    [Theory]
    [InlineData(1, "1", "Erro na Emissao")]
    [InlineData(2, "2", "Servico nao prestado")]
    public void Cancelamento_MotivoPeloCodigo(sbyte codigo, string motivo, string texto)
    {
        BeltaroCancelarNfseEnvio envio = Envelope<BeltaroCancelarNfseEnvio>("CancelarNfse");
        // Code 1 yields reason "1" with "Erro na Emissao", code 2 yields "2" with "Servico nao
        // prestado".
        envio.CancelarNfseEnvio.Pedido.InfPedidoCancelamento.CodigoCancelamento = codigo;
        XmlDocument pedido = Xml(plugin.ConverteCancelarNfseEnvio(envio, "chave"));
        Assert.Equal(motivo, Valor(pedido, "//n:ADNCodMotivo"));
        Assert.Equal(texto, Valor(pedido, "//n:ADNMotivo"));
    }
}
