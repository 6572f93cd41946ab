using worker_rac.DTOs;

namespace worker_rac.Interface
{
    /// <summary>
    /// Records each submission and its response for auditing.
    /// </summary>
    public interface ILogNwaRspService
    {
        /// <summary>
        /// Log entries for service orders carry osmSerie and osmNumero, and visit entries carry
        /// hspNum, so the others stay null.
        /// </summary>
        bool GerarLogs(string descricaoEnvio, string conteudoEnvio, string descricaoRetorno, string conteudoRetorno,
            string url, string nomeMetodo, short? osmSerie, int? osmNumero,
            string mensagem, string status, int pacReg, short? hspNum);

        /// <summary>
        /// Returns the id of the stored entry, which GerarResFenreTix links as nwaIdEnvio or
        /// nwaIdRetorno.
        /// </summary>
        int GerarNwa(string descricao, string conteudo);
        int GerarProximoId(string cntTipo, int cntSerie);

        bool GerarResFenreTix(int rspPac, short? rspHsp, int? rspCth, short? osmSerie, int? osmNumero, int? nwaIdEnvio, int? nwaIdRetorno,
            string mensagem, string status, string perfil);
    }
}
