/*
 * Holds one procedure entry. Unlike the other fields, descricaoProcedimento is normalized by its
 * setter on every assignment, including the one made in the constructor, so the getter never
 * returns raw line breaks.
 */
namespace worker_rac.Modelo
{
    public class ProcedimentoAmbulatorialEnvio
    {
        public string tipoAutorizacao { get; set; }

        public string numeroAutorizacao { get; set; }

        public string statusLaudo { get; set; }

        public string codigoTuss { get; set; }

        private string _descricaoProcedimento;
        public string descricaoProcedimento
        {
            get { return _descricaoProcedimento; }
            set
            {
                _descricaoProcedimento = RemoveCaracterEnterString(value);
            }
        }

        public DateTime? dataExecucaoProcedimento { get; set; }

        public ProcedimentoAmbulatorialEnvio(string tipoAutorizacao, string numeroAutorizacao, string statusLaudo, string codigoTuss, string descricaoProcedimento, DateTime? dataExecucaoProcedimento)
        {
            this.tipoAutorizacao = tipoAutorizacao;
            this.numeroAutorizacao = numeroAutorizacao;
            this.statusLaudo = statusLaudo;
            this.codigoTuss = codigoTuss;
            this.descricaoProcedimento = descricaoProcedimento;
            this.dataExecucaoProcedimento = dataExecucaoProcedimento;
        }

        /// <summary>
        /// Each carriage return, line feed and tab becomes one space and NUL characters are
        /// dropped, but inner runs of spaces are not collapsed. For example, "\tRaio X\r\n" becomes
        /// "Raio X", while "A\r\nB" becomes "A  B" with two spaces. Null or empty input is returned
        /// unchanged, so null stays null.
        /// </summary>
        private string RemoveCaracterEnterString(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // Remove os caracteres especiais
            return input.Replace("\r", " ")
                        .Replace("\n", " ")
                        .Replace("\t", " ")
                        .Replace("\0", "")
                        .Trim(); // Também remove espaços em excesso no começo e no fim
        }
    }
}
