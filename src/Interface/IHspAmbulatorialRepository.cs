/*
 * Declares asynchronous reads for ambulatorial records. A paged query lists the records to process
 * from a start date. Each record's parts are then fetched one call at a time, keyed by the same
 * short hspNum and int hspPac pair.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace worker_rac.Interface
{
    public interface IHspAmbulatorialRepository
    {
        /// <summary>
        /// Callers page with pagina and tamanhoPagina; whether the first page is zero or one is
        /// left to the implementation.
        /// </summary>
        Task<List<DTOs.HspAmbulatorialFenretixDTO>> GetHspsParaProcessarAsync(DateTime dataIni, int pagina, int tamanhoPagina);
        /// <summary>
        /// The getters from here on share the hspNum and hspPac key, so a key taken from one listed
        /// record reaches every section of it.
        /// </summary>
        Task<DTOs.EstabelecimentoAmbulatorialFenretixDTO> GetEstabelecimentoAsync(short hspNum, int hspPac);
        Task<DTOs.CompositionAmbulatorialFenretixDTO> GetCompositionAsync(short hspNum, int hspPac);
        Task<List<DTOs.ProfissionaisAmbulatorialFenretixDTO>> GetProfissionaisAsync(short hspNum, int hspPac);
        Task<DTOs.AtendimentoAmbulatorialFenretixDTO> GetAtendimentoAsync(short hspNum, int hspPac);
        Task<List<DTOs.DiagnosticoAmbulatorialFenretixDTO>> GetDiagnosticosAsync(short hspNum, int hspPac);
        Task<List<DTOs.ProcedimentoAmbulatorialFenretixDTO>> GetProcedimentosAsync(short hspNum, int hspPac);
        Task<List<DTOs.SinalVitalAmbulatorialFenretixDTO>> GetSinaisVitaisAsync(short hspNum, int hspPac);
        Task<List<DTOs.AlergiaAmbulatorialDTO>> GetAlergiasAsync(short hspNum, int hspPac);
        Task<List<DTOs.MedicamentoAmbulatorialDTO>> GetMedicamentosAsync(short hspNum, int hspPac);
        Task<List<DTOs.PlanoCuidadoAmbulatorialDTO>> GetPlanosCuidadoAsync(short hspNum, int hspPac);
    }
}
