// Stand-in for the host NFSe program's library Funcoes: the configurator's per-company settings,
// read from configurador.txt beside the program, one line a setting: cnpj;complemento;valor.
using System;
using System.IO;

namespace Funcoes
{
    public static class FunGenericas
    {
        public static string BuscaComplementosConfigurador(string cnpj, string complemento)
        {
            string arquivo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "configurador.txt");
            if (!File.Exists(arquivo))
                return "";
            foreach (string linha in File.ReadAllLines(arquivo))
            {
                string[] campos = linha.Split(';');
                if (campos.Length == 3 && campos[0] == cnpj && campos[1] == complemento)
                    return campos[2].Trim();
            }
            return "";
        }
    }
}
