/*
 * Declares an async lookup of one Ini row by its two-part key.
 */
using System.Threading.Tasks;
using worker_rac.Entity;

namespace worker_rac.Interface
{
    public interface IConfiguracaoRepository
    {
        Task<Ini> ObterPorChaveAsync(string ingCod, string codigo);
    }
}
