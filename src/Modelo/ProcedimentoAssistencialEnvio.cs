/*
 * Holds one procedure entry, copying the constructor's six arguments unchanged. Unlike
 * ProcedimentoAmbulatorialEnvio, line breaks in descricaoProcedimento are kept as given.
 */
namespace worker_rac.Modelo
{
    public class ProcedimentoAssistencialEnvio
    {
        public string tipoAutorizacao { get; set; }

        public string numeroAutorizacao { get; set; }

        public string statusLaudo { get; set; }

        public string codigoTuss { get; set; }

        public string descricaoProcedimento { get; set; }

        public DateTime? dataExecucaoProcedimento { get; set; }

        public ProcedimentoAssistencialEnvio(string tipoAutorizacao, string numeroAutorizacao, string statusLaudo, string codigoTuss, string descricaoProcedimento, DateTime? dataExecucaoProcedimento)
        {
            this.tipoAutorizacao = tipoAutorizacao;
            this.numeroAutorizacao = numeroAutorizacao;
            this.statusLaudo = statusLaudo;
            this.codigoTuss = codigoTuss;
            this.descricaoProcedimento = descricaoProcedimento;
            this.dataExecucaoProcedimento = dataExecucaoProcedimento;

            // Every construction writes the description to standard output, so each procedure adds
            // one console line. A description that contains line breaks spans several lines.
            Console.WriteLine("pROCEDIMENTOCRIAO? " + this.descricaoProcedimento);
        }
    }
}
