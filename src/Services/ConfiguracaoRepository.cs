/*
 * Looks up one configuration row by its group and code pair.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;
using worker_rac.Context;
using worker_rac.Entity;
using worker_rac.Interface;

namespace worker_rac.Services
{
    public class ConfiguracaoRepository : IConfiguracaoRepository
    {
        private readonly IniDb _context;

        public ConfiguracaoRepository(IniDb context)
        {
            _context = context;
        }

        /// <summary>
        /// Returns null when no row matches. Because of AsNoTracking, changes to the returned
        /// entity are not tracked. With duplicate pairs and no ordering, which row is returned is
        /// not fixed.
        /// </summary>
        public async Task<Ini?> ObterPorChaveAsync(string ingCod, string codigo)
        {
            return await _context.Inis
                .Where(c => c.IngCod == ingCod && c.Codigo == codigo)
                .AsNoTracking()
                .FirstOrDefaultAsync();
        }
    }
}
