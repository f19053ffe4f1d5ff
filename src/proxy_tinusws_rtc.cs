// The plug-in's proxy classes for the web service's ABRASF 2.03 layout with the RTC (IBS/CBS)
// group, read by XmlSerializer: element names and order as in the layout, only the members used.
using System;
using System.Xml.Serialization;

namespace proxy_tinusws_rtc
{
    /// <summary>
    /// Each of the four classes with XmlRoot is a request root, written as an element named after
    /// the class in the ABRASF namespace.
    /// </summary>
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class EnviarLoteRpsSincronoEnvio { public tcLoteRps LoteRps; }

    /// <summary>
    /// Root of the lot query; Protocolo is a plain string element written after Prestador and left
    /// out when null.
    /// </summary>
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class ConsultarLoteRpsEnvio { public tcIdentificacaoPrestador Prestador; public string Protocolo; }

    /// <summary>
    /// Root of the query by RPS: IdentificacaoRps is written before Prestador.
    /// </summary>
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class ConsultarNfseRpsEnvio { public tcIdentificacaoRps IdentificacaoRps; public tcIdentificacaoPrestador Prestador; }

    /// <summary>
    /// Root of the cancellation, holding a single Pedido.
    /// </summary>
    [XmlRoot(Namespace = "http://www.abrasf.org.br/nfse.xsd")]
    public class CancelarNfseEnvio { public tcPedidoCancelamento Pedido; }

    public class tcLoteRps
    {
        /// <summary>
        /// The attribute applies to both fields, so Id and versao become attributes of the LoteRps
        /// element, each left out when null.
        /// </summary>
        [XmlAttribute] public string Id, versao;
        public string NumeroLote;
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
        /// <summary>
        /// QuantidadeRps is written as set and is always present; nothing here ties it to
        /// ListaRps.Length.
        /// </summary>
        public int QuantidadeRps;
        /// <summary>
        /// Written as a ListaRps wrapper holding one Rps element per entry; a null array leaves the
        /// wrapper out.
        /// </summary>
        [XmlArrayItem("Rps")] public tcDeclaracaoPrestacaoServico[] ListaRps;
    }

    /// <summary>
    /// A string is written as its own element only when not null, so setting just Cnpj or just Cpf
    /// gives only that one; setting both writes both.
    /// </summary>
    public class tcCpfCnpj { public string Cnpj, Cpf; }

    public class tcDeclaracaoPrestacaoServico { public tcInfDeclaracaoPrestacaoServico InfDeclaracaoPrestacaoServico; }

    /// <summary>
    /// A value-type member is always written, 0 when unset, unless a bool named after it plus
    /// Specified exists. With RegimeEspecialTributacaoSpecified false that element is left out,
    /// while OptanteSimplesNacional and IncentivoFiscal have no flag and always appear.
    /// </summary>
    public class tcInfDeclaracaoPrestacaoServico
    {
        [XmlAttribute] public string Id;
        public tcInfRps Rps;
        /// <summary>
        /// DataType date writes only the date part, as yyyy-MM-dd; an unset DateTime is written as
        /// its minimum value.
        /// </summary>
        [XmlElement(DataType = "date")] public DateTime Competencia;
        public tcDadosServico Servico;
        public tcIdentificacaoPrestador Prestador;
        public tcDadosTomador Tomador;
        /// <summary>
        /// Typed object: null leaves Intermediario out.
        /// </summary>
        public object Intermediario;
        public sbyte RegimeEspecialTributacao;
        [XmlIgnore] public bool RegimeEspecialTributacaoSpecified;
        public sbyte OptanteSimplesNacional, IncentivoFiscal;
        public TCRTCInfoIBSCBS IBSCBS;
    }

    public class tcInfRps
    {
        public tcIdentificacaoRps IdentificacaoRps;
        [XmlElement(DataType = "date")] public DateTime DataEmissao;
        /// <summary>
        /// Status is always written; RpsSubstituido appears only when not null.
        /// </summary>
        public sbyte Status;
        public tcIdentificacaoRps RpsSubstituido;
    }

    /// <summary>
    /// Tipo is an sbyte written as its number, e.g. 1.
    /// </summary>
    public class tcIdentificacaoRps { public string Numero, Serie; public sbyte Tipo; }

    /// <summary>
    /// IssRetido, ResponsavelRetencao, ExigibilidadeISS and CodigoMunicipio have no Specified flag
    /// and are written even when 0; CodigoCnae and MunicipioIncidencia appear only when their flags
    /// are true.
    /// </summary>
    public class tcDadosServico
    {
        public tcValoresDeclaracaoServico Valores;
        public sbyte IssRetido, ResponsavelRetencao;
        /// <summary>
        /// Written as its XmlEnum text; an unset value is Item101, the first member, so 1.01.
        /// </summary>
        public tsItemListaServico ItemListaServico;
        public int CodigoCnae;
        [XmlIgnore] public bool CodigoCnaeSpecified;
        public string CodigoTributacaoMunicipio, Discriminacao;
        public int CodigoMunicipio;
        public string CodigoPais;
        public sbyte ExigibilidadeISS;
        public int MunicipioIncidencia;
        [XmlIgnore] public bool MunicipioIncidenciaSpecified;
        public string NumeroProcesso;
    }

    public class tcValoresDeclaracaoServico
    {
        /// <summary>
        /// Only ValorServicos is always written; each of the other eleven amounts appears only when
        /// its flag on the next line is true. XmlSerializer writes decimals with a dot whatever the
        /// culture.
        /// </summary>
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

    /// <summary>
    /// CodigoMunicipio appears only with its flag. Uf has no flag, so an address always carries a
    /// state, AC when unset, since AC is tsUf's first member.
    /// </summary>
    public class tcEndereco
    {
        public string Endereco, Numero, Complemento, Bairro;
        public int CodigoMunicipio;
        [XmlIgnore] public bool CodigoMunicipioSpecified;
        public tsUf Uf;
        public string CodigoPais, Cep;
    }

    public class tcContato { public string Telefone, Email; }

    /// <summary>
    /// finNFSe and indDest are always written, finNFSe as 0, the only value its enum has; indFinal
    /// appears only when indFinalSpecified is true.
    /// </summary>
    public class TCRTCInfoIBSCBS
    {
        public TSRTCFinNFSe finNFSe;
        public TSRTCIndFinal indFinal;
        [XmlIgnore] public bool indFinalSpecified;
        public string cIndOp;
        public TSRTCIndDest indDest;
        /// <summary>
        /// A null dest or valores leaves that whole group out.
        /// </summary>
        public TCRTCInfoDest dest;
        public TCRTCInfoValoresIBSCBS valores;
    }

    public class TCRTCInfoDest
    {
        public string CNPJ, CPF, NIF;
        public TSCodNaoNIF cNaoNIF;
        // The layout holds one document of the four: the reason without NIF only when no other is given.
        public bool cNaoNIFSpecified => CNPJ == null && CPF == null && NIF == null;
        public string xNome;
        public TCEnderecoNac end;
        public string fone, email;
    }

    public class TCEnderecoNac
    {
        /// <summary>
        /// endNac and endExt are both optional elements; setting one and leaving the other null
        /// writes only that one.
        /// </summary>
        public TCEnderNac endNac;
        public TCEnderExt endExt;
        public string xLgr, nro, xCpl, xBairro;
    }

    public class TCEnderNac { public string cMun, CEP; }

    public class TCEnderExt { public string cPais, cEndPost, xCidade, xEstProvReg; }

    /// <summary>
    /// valores, trib and gIBSCBS are nested elements; a null at any level leaves out that level and
    /// everything below it, CST and cClassTrib included.
    /// </summary>
    public class TCRTCInfoValoresIBSCBS { public TCRTCInfoTributosIBSCBS trib; }

    public class TCRTCInfoTributosIBSCBS { public TCRTCInfoTributosSitClas gIBSCBS; }

    public class TCRTCInfoTributosSitClas { public string CST, cClassTrib; }

    public class tcPedidoCancelamento { public tcInfPedidoCancelamento InfPedidoCancelamento; }

    public class tcInfPedidoCancelamento
    {
        /// <summary>
        /// Id is an attribute of InfPedidoCancelamento; CodigoCancelamento appears only with its
        /// flag, ADNChave and ADNMotivo only when not null.
        /// </summary>
        [XmlAttribute] public string Id;
        public tcIdentificacaoNfse IdentificacaoNfse;
        public sbyte CodigoCancelamento;
        [XmlIgnore] public bool CodigoCancelamentoSpecified;
        public string ADNChave;
        /// <summary>
        /// There is no Specified flag here, so ADNCodMotivo is always written; left unset it is
        /// Item1, the enum's first member, written as 1.
        /// </summary>
        public TSCodJustCanc ADNCodMotivo;
        public string ADNMotivo;
    }

    public class tcIdentificacaoNfse
    {
        public string Numero;
        public tcCpfCnpj CpfCnpj;
        public string InscricaoMunicipal;
        /// <summary>
        /// Always written, 0 when unset.
        /// </summary>
        public int CodigoMunicipio;
    }

    /// <summary>
    /// Members carry their layout text in XmlEnum, and that text, not the member name, is what is
    /// written.
    /// </summary>
    public enum TSRTCFinNFSe { [XmlEnum("0")] Item0 }

    public enum TSRTCIndDest { [XmlEnum("0")] Item0, [XmlEnum("1")] Item1 }

    public enum TSRTCIndFinal { [XmlEnum("0")] Item0, [XmlEnum("1")] Item1 }

    public enum TSCodNaoNIF { [XmlEnum("0")] Item0, [XmlEnum("1")] Item1, [XmlEnum("2")] Item2 }

    // National cancellation reasons: 1 error in issuing, 2 service not provided, 9 other.
    public enum TSCodJustCanc { [XmlEnum("1")] Item1, [XmlEnum("2")] Item2, [XmlEnum("9")] Item9 }

    /// <summary>
    /// Without XmlEnum each state is written by its member name, e.g. SP.
    /// </summary>
    public enum tsUf { AC, AL, AP, AM, BA, CE, DF, ES, GO, MA, MT, MS, MG, PA, PB, PR, PE, PI, RJ, RN, RS, RO, RR, SC, SP, SE, TO }

    // The national service list (LC 116/2003 as amended), written as the dotted code.
    public enum tsItemListaServico
    {
        /// <summary>
        /// Each member is written as its dotted text, e.g. Item1401 as 14.01; only the codes listed
        /// here can be written through this type.
        /// </summary>
        [XmlEnum("1.01")] Item101, [XmlEnum("1.02")] Item102, [XmlEnum("1.03")] Item103, [XmlEnum("1.04")] Item104, [XmlEnum("1.05")] Item105,
        [XmlEnum("1.06")] Item106, [XmlEnum("1.07")] Item107, [XmlEnum("1.08")] Item108, [XmlEnum("1.09")] Item109,
        [XmlEnum("2.01")] Item201,
        [XmlEnum("3.02")] Item302, [XmlEnum("3.03")] Item303, [XmlEnum("3.04")] Item304, [XmlEnum("3.05")] Item305,
        [XmlEnum("4.01")] Item401, [XmlEnum("4.02")] Item402, [XmlEnum("4.03")] Item403, [XmlEnum("4.04")] Item404, [XmlEnum("4.05")] Item405,
        [XmlEnum("4.06")] Item406, [XmlEnum("4.07")] Item407, [XmlEnum("4.08")] Item408, [XmlEnum("4.09")] Item409, [XmlEnum("4.10")] Item410,
        [XmlEnum("4.11")] Item411, [XmlEnum("4.12")] Item412, [XmlEnum("4.13")] Item413, [XmlEnum("4.14")] Item414, [XmlEnum("4.15")] Item415,
        [XmlEnum("4.16")] Item416, [XmlEnum("4.17")] Item417, [XmlEnum("4.18")] Item418, [XmlEnum("4.19")] Item419, [XmlEnum("4.20")] Item420,
        [XmlEnum("4.21")] Item421, [XmlEnum("4.22")] Item422, [XmlEnum("4.23")] Item423,
        [XmlEnum("5.01")] Item501, [XmlEnum("5.02")] Item502, [XmlEnum("5.03")] Item503, [XmlEnum("5.04")] Item504, [XmlEnum("5.05")] Item505,
        [XmlEnum("5.06")] Item506, [XmlEnum("5.07")] Item507, [XmlEnum("5.08")] Item508, [XmlEnum("5.09")] Item509,
        [XmlEnum("6.01")] Item601, [XmlEnum("6.02")] Item602, [XmlEnum("6.03")] Item603, [XmlEnum("6.04")] Item604, [XmlEnum("6.05")] Item605,
        [XmlEnum("6.06")] Item606,
        [XmlEnum("7.01")] Item701, [XmlEnum("7.02")] Item702, [XmlEnum("7.03")] Item703, [XmlEnum("7.04")] Item704, [XmlEnum("7.05")] Item705,
        [XmlEnum("7.06")] Item706, [XmlEnum("7.07")] Item707, [XmlEnum("7.08")] Item708, [XmlEnum("7.09")] Item709, [XmlEnum("7.10")] Item710,
        [XmlEnum("7.11")] Item711, [XmlEnum("7.12")] Item712, [XmlEnum("7.13")] Item713, [XmlEnum("7.16")] Item716, [XmlEnum("7.17")] Item717,
        [XmlEnum("7.18")] Item718, [XmlEnum("7.19")] Item719, [XmlEnum("7.20")] Item720, [XmlEnum("7.21")] Item721, [XmlEnum("7.22")] Item722,
        [XmlEnum("8.01")] Item801, [XmlEnum("8.02")] Item802,
        [XmlEnum("9.01")] Item901, [XmlEnum("9.02")] Item902, [XmlEnum("9.03")] Item903,
        [XmlEnum("10.01")] Item1001, [XmlEnum("10.02")] Item1002, [XmlEnum("10.03")] Item1003, [XmlEnum("10.04")] Item1004, [XmlEnum("10.05")] Item1005,
        [XmlEnum("10.06")] Item1006, [XmlEnum("10.07")] Item1007, [XmlEnum("10.08")] Item1008, [XmlEnum("10.09")] Item1009, [XmlEnum("10.10")] Item1010,
        [XmlEnum("11.01")] Item1101, [XmlEnum("11.02")] Item1102, [XmlEnum("11.03")] Item1103, [XmlEnum("11.04")] Item1104, [XmlEnum("11.05")] Item1105,
        [XmlEnum("12.01")] Item1201, [XmlEnum("12.02")] Item1202, [XmlEnum("12.03")] Item1203, [XmlEnum("12.04")] Item1204, [XmlEnum("12.05")] Item1205,
        [XmlEnum("12.06")] Item1206, [XmlEnum("12.07")] Item1207, [XmlEnum("12.08")] Item1208, [XmlEnum("12.09")] Item1209, [XmlEnum("12.10")] Item1210,
        [XmlEnum("12.11")] Item1211, [XmlEnum("12.12")] Item1212, [XmlEnum("12.13")] Item1213, [XmlEnum("12.14")] Item1214, [XmlEnum("12.15")] Item1215,
        [XmlEnum("12.16")] Item1216, [XmlEnum("12.17")] Item1217,
        [XmlEnum("13.02")] Item1302, [XmlEnum("13.03")] Item1303, [XmlEnum("13.04")] Item1304, [XmlEnum("13.05")] Item1305,
        [XmlEnum("14.01")] Item1401, [XmlEnum("14.02")] Item1402, [XmlEnum("14.03")] Item1403, [XmlEnum("14.04")] Item1404, [XmlEnum("14.05")] Item1405,
        [XmlEnum("14.06")] Item1406, [XmlEnum("14.07")] Item1407, [XmlEnum("14.08")] Item1408, [XmlEnum("14.09")] Item1409, [XmlEnum("14.10")] Item1410,
        [XmlEnum("14.11")] Item1411, [XmlEnum("14.12")] Item1412, [XmlEnum("14.13")] Item1413, [XmlEnum("14.14")] Item1414,
        [XmlEnum("15.01")] Item1501, [XmlEnum("15.02")] Item1502, [XmlEnum("15.03")] Item1503, [XmlEnum("15.04")] Item1504, [XmlEnum("15.05")] Item1505,
        [XmlEnum("15.06")] Item1506, [XmlEnum("15.07")] Item1507, [XmlEnum("15.08")] Item1508, [XmlEnum("15.09")] Item1509, [XmlEnum("15.10")] Item1510,
        [XmlEnum("15.11")] Item1511, [XmlEnum("15.12")] Item1512, [XmlEnum("15.13")] Item1513, [XmlEnum("15.14")] Item1514, [XmlEnum("15.15")] Item1515,
        [XmlEnum("15.16")] Item1516, [XmlEnum("15.17")] Item1517, [XmlEnum("15.18")] Item1518,
        [XmlEnum("16.01")] Item1601, [XmlEnum("16.02")] Item1602,
        [XmlEnum("17.01")] Item1701, [XmlEnum("17.02")] Item1702, [XmlEnum("17.03")] Item1703, [XmlEnum("17.04")] Item1704, [XmlEnum("17.05")] Item1705,
        [XmlEnum("17.06")] Item1706, [XmlEnum("17.08")] Item1708, [XmlEnum("17.09")] Item1709, [XmlEnum("17.10")] Item1710, [XmlEnum("17.11")] Item1711,
        [XmlEnum("17.12")] Item1712, [XmlEnum("17.13")] Item1713, [XmlEnum("17.14")] Item1714, [XmlEnum("17.15")] Item1715, [XmlEnum("17.16")] Item1716,
        [XmlEnum("17.17")] Item1717, [XmlEnum("17.18")] Item1718, [XmlEnum("17.19")] Item1719, [XmlEnum("17.20")] Item1720, [XmlEnum("17.21")] Item1721,
        [XmlEnum("17.22")] Item1722, [XmlEnum("17.23")] Item1723, [XmlEnum("17.24")] Item1724, [XmlEnum("17.25")] Item1725,
        [XmlEnum("18.01")] Item1801,
        [XmlEnum("19.01")] Item1901,
        [XmlEnum("20.01")] Item2001, [XmlEnum("20.02")] Item2002, [XmlEnum("20.03")] Item2003,
        [XmlEnum("21.01")] Item2101,
        [XmlEnum("22.01")] Item2201,
        [XmlEnum("23.01")] Item2301,
        [XmlEnum("24.01")] Item2401,
        [XmlEnum("25.01")] Item2501, [XmlEnum("25.02")] Item2502, [XmlEnum("25.03")] Item2503, [XmlEnum("25.04")] Item2504, [XmlEnum("25.05")] Item2505,
        [XmlEnum("26.01")] Item2601,
        [XmlEnum("27.01")] Item2701,
        [XmlEnum("28.01")] Item2801,
        [XmlEnum("29.01")] Item2901,
        [XmlEnum("30.01")] Item3001,
        [XmlEnum("31.01")] Item3101,
        [XmlEnum("32.01")] Item3201,
        [XmlEnum("33.01")] Item3301,
        [XmlEnum("34.01")] Item3401,
        [XmlEnum("35.01")] Item3501,
        [XmlEnum("36.01")] Item3601,
        [XmlEnum("37.01")] Item3701,
        [XmlEnum("38.01")] Item3801,
        [XmlEnum("39.01")] Item3901,
        /// <summary>
        /// Members take underlying values from 0 in declaration order, so inserting one keeps every
        /// written text but shifts the numbers of the members after it.
        /// </summary>
        [XmlEnum("40.01")] Item4001
    }
}
