/*
 * Declares asynchronous reads for assistencial orders. A paged query lists the orders to process
 * from a start date. Each order's sections are then read separately, keyed by a short osmSerie and
 * an int osmNum pair.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace worker_rac.Interface
{
    public interface IOsmAssistencialRepository
    {
        /// <summary>
        /// Paging uses pagina and tamanhoPagina; the interface leaves the page base to the
        /// implementation.
        /// </summary>
        Task<List<DTOs.OsmAssistencialFenretixDTO>> GetOsmsParaProcessarAsync(DateTime dataIni, int pagina, int tamanhoPagina);
        Task<DTOs.EstabelecimentoAssistencialFenretixDTO> GetEstabelecimentoAsync(short osmSerie, int osmNum);
        Task<DTOs.CompositionAssistencialFenretixDTO> GetCompositionAsync(short osmSerie, int osmNum);
        /// <summary>
        /// List getters may return several entries per order, while the single-object getters
        /// return one DTO.
        /// </summary>
        Task<List<DTOs.ProfissionaisAssistencialFenretixDTO>> GetProfissionaisAsync(short osmSerie, int osmNum);
        Task<DTOs.AtendimentoAssistencialFenretixDTO> GetAtendimentoAsync(short osmSerie, int osmNum);
        Task<List<DTOs.DiagnosticoAssistencialFenretixDTO>> GetDiagnosticosAsync(short osmSerie, int osmNum);
        Task<List<DTOs.ProcedimentoAssistencialFenretixDTO>> GetProcedimentosAsync(short osmSerie, int osmNum);
        Task<List<DTOs.SinalVitalAssistencialFenretixDTO>> GetSinaisVitaisAsync(short osmSerie, int osmNum);
        Task<List<DTOs.AlergiaAssistencialDTO>> GetAlergiasAsync(short osmSerie, int osmNum);
        Task<List<DTOs.MedicamentoAssistencialDTO>> GetMedicamentosAsync(short osmSerie, int osmNum);
        Task<List<DTOs.PlanoCuidadoAssistencialDTO>> GetPlanosCuidadoAsync(short osmSerie, int osmNum);
    }
}
