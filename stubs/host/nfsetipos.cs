// Stand-in for the host NFSe program's library nfsetipos: the request envelopes the host hands a
// plug-in, with the members the plug-in reads, readable by XmlSerializer from plain XML files.
using System;
using System.Xml.Serialization;

namespace nfsetipos
{
    public class BeltaroEnviarLoteRpsEnvio { public EnviarLoteRpsEnvio EnviarLoteRpsEnvio; }

    public class EnviarLoteRpsEnvio { public tcLoteRps LoteRps; }

    public class tcLoteRps
    {
        public string Id, NumeroLote;
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
        public int QuantidadeRps;
        [XmlArrayItem("Rps")] public tcDeclaracaoPrestacaoServico[] ListaRps;
    }

    public enum ItemChoiceType { Cnpj, Cpf }

    public class tcCpfCnpj
    {
        [XmlElement("Cnpj", typeof(string)), XmlElement("Cpf", typeof(string)), XmlChoiceIdentifier("ItemElementName")]
        public string Item;
        [XmlIgnore] public ItemChoiceType ItemElementName;
    }

    public class tcDeclaracaoPrestacaoServico { public tcInfDeclaracaoPrestacaoServico InfDeclaracaoPrestacaoServico; }

    public class tcInfDeclaracaoPrestacaoServico
    {
        public tcInfRps Rps;
        [XmlElement(DataType = "date")] public DateTime Competencia;
        public tcDadosServico Servico;
        public tcIdentificacaoPrestador Prestador;
        public tcDadosTomador Tomador;
        public sbyte RegimeEspecialTributacao;
        [XmlIgnore] public bool RegimeEspecialTributacaoSpecified;
        public sbyte OptanteSimplesNacional, IncentivoFiscal;
        public tcInfoIBSCBS IBSCBS;
    }

    public class tcInfRps
    {
        public string Id;
        public tcIdentificacaoRps IdentificacaoRps;
        [XmlElement(DataType = "date")] public DateTime DataEmissao;
        public sbyte Status;
    }

    public class tcIdentificacaoRps { public string Numero, Serie; public sbyte Tipo; }

    public class tcDadosServico
    {
        public tcValoresDeclaracaoServico Valores;
        public sbyte IssRetido, ResponsavelRetencao;
        public string ItemListaServico;
        public int CodigoCnae;
        [XmlIgnore] public bool CodigoCnaeSpecified;
        public string CodigoTributacaoMunicipio, Discriminacao;
        public int CodigoMunicipio;
        public string CodigoPais;
        public sbyte ExigibilidadeISS;
        public string NumeroProcesso;
    }

    public class tcValoresDeclaracaoServico
    {
        public decimal ValorServicos, ValorDeducoes, ValorPis, ValorCofins, ValorInss, ValorIr, ValorCsll, OutrasRetencoes, ValorIss, Aliquota, DescontoIncondicionado, DescontoCondicionado;
        [XmlIgnore] public bool ValorDeducoesSpecified, ValorPisSpecified, ValorCofinsSpecified, ValorInssSpecified, ValorIrSpecified, ValorCsllSpecified, OutrasRetencoesSpecified, ValorIssSpecified, AliquotaSpecified, DescontoIncondicionadoSpecified, DescontoCondicionadoSpecified;
    }

    public class tcIdentificacaoPrestador { public tcCpfCnpj CpfCnpj; public string InscricaoMunicipal; }

    public class tcDadosTomador
    {
        public tcIdentificacaoTomador IdentificacaoTomador;
        public string RazaoSocial;
        public tcEndereco Endereco;
        public tcContato Contato;
    }

    public class tcIdentificacaoTomador { public tcCpfCnpj CpfCnpj; public string InscricaoMunicipal; }

    public class tcEndereco
    {
        public string Endereco, Numero, Complemento, Bairro;
        public int CodigoMunicipio;
        [XmlIgnore] public bool CodigoMunicipioSpecified;
        public string Uf, CodigoPais, Cep;
    }

    public class tcContato { public string Telefone, Email; }

    public class tcInfoIBSCBS
    {
        public string cIndOp, indDest, indFinal;
        public tcInfoDest dest;
        public tcInfoValoresIBSCBS valores;
    }

    public enum tcTipoDocumentoIdentificacao { CNPJ, CPF, NIF, cNaoNIF }

    public class tcInfoDest
    {
        [XmlElement("CNPJ", typeof(string)), XmlElement("CPF", typeof(string)), XmlElement("NIF", typeof(string)), XmlElement("cNaoNIF", typeof(string)), XmlChoiceIdentifier("ItemElementName")]
        public string Item;
        [XmlIgnore] public tcTipoDocumentoIdentificacao ItemElementName;
        public string xNome;
        public tcEnd end;
        public string fone, email;
    }

    public enum tcEndChoice { [XmlEnum("endNac")] ItemEndNac, [XmlEnum("endExt")] ItemEndExt }

    public class tcEnd
    {
        [XmlElement("endNac", typeof(tcEndNac)), XmlElement("endExt", typeof(tcEndExt)), XmlChoiceIdentifier("ItemElementName")]
        public object Item;
        [XmlIgnore] public tcEndChoice ItemElementName;
        public string xLgr, nro, xCpl, xBairro;
    }

    public class tcEndNac { public string cMun, CEP; }

    public class tcEndExt { public string cPais, cEndPost, xCidade, xEstProvReg; }

    public class tcInfoValoresIBSCBS { public tcInfoTributosIBSCBS trib; }

    public class tcInfoTributosIBSCBS { public tcInfoTributosSitClas gIBSCBS; }

    public class tcInfoTributosSitClas { public string CST, cClassTrib; }

    public class BeltaroConsultarLoteRpsEnvio { public ConsultarLoteRpsEnvio ConsultarLoteRpsEnvio; }

    public class ConsultarLoteRpsEnvio { public tcIdentificacaoPrestador Prestador; public string Protocolo; }

    public class BeltaroConsultarNfseRpsEnvio { public ConsultarNfseRpsEnvio ConsultarNfseRpsEnvio; }

    public class ConsultarNfseRpsEnvio { public tcIdentificacaoRps IdentificacaoRps; public tcIdentificacaoPrestador Prestador; }

    public class BeltaroConsultarNfseEnvio { }

    public class BeltaroCancelarNfseEnvio
    {
        public CancelarNfseEnvio CancelarNfseEnvio;
        // The NFSe's access key, which the queries hand the host as CodigoVerificacao.
        public string CodigoVerificacao;
    }

    public class CancelarNfseEnvio { public tcPedidoCancelamento Pedido; }

    public class tcPedidoCancelamento { public tcInfPedidoCancelamento InfPedidoCancelamento; }

    public class tcInfPedidoCancelamento
    {
        public string Id;
        public tcIdentificacaoNfse IdentificacaoNfse;
        public sbyte CodigoCancelamento;
    }

    public class tcIdentificacaoNfse
    {
        public string Numero;
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
        public int CodigoMunicipio;
    }
}
