/*
 * Declares async reads of Ini settings: all worker settings at once, or one row by its IngCod and
 * Codigo pair.
 */
using System.Threading.Tasks;
using worker_rac.Entity;
using worker_rac.Modelo;

namespace worker_rac.Interface
{
    public interface IConfiguracaoIniService
    {
        Task<ConfiguracaoIniWorker> ObterConfiguracoesWorkerAsync();
        Task<Ini> ObterConfiguracaoPorChaveAsync(string ingCod, string codigo);
    }
}
