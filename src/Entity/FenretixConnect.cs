/*
 * Fills an Autenticacao object with Fenretix communication settings read from the database for one
 * convenio code. LoadConfigAsync opens its own DI scope to get a FenretixConnectDb and looks up
 * the convenio's INTEGRACAO_RES parameter in cnv_parm. It then uses that value as uin_cod to read
 * config/value pairs from pin, joined to active uin and its rows. FenretixConnect is the row type
 * of both raw queries, so each SELECT aliases its columns to its_codigo, config and valor.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System.Data.Common;
using System.Runtime.CompilerServices;
using worker_rac.Context;
using worker_rac.DTOs;
using worker_rac.Entity;
using worker_rac.Modelo;

namespace worker_rac.Entity
{
    public class FenretixConnect
    {
        public string its_codigo { get; set; }

        public string config { get; set; }

        public string valor { get; set; }

        public async Task LoadConfigAsync(IServiceScopeFactory serviceScopeFactory, string pathKey, Autenticacao cfg, string codigoConvenio)
        {
            Console.WriteLine("Obtendo dados de comunicação Fenretix...");

            try
            {
                // 🔹 Cria o escopo manualmente para resolver dependências
                using var scope = serviceScopeFactory.CreateScope();
                // The scope, and the context resolved from it, is disposed when the method
                // returns.
                var context = scope.ServiceProvider.GetRequiredService<FenretixConnectDb>();

                // 🔹 Busca o UIN_COD na CNV_PARM
                var uinParam = await context.FenretixConnect
                  .FromSqlRaw(@"SELECT 
                                        cnv_p_valor valor,  -- Alias para match com a propriedade
                                        '' config,          -- Propriedade extra para evitar erro
                                        '' its_codigo       -- Propriedade extra para evitar erro
                                        FROM cnv_parm
                                        WHERE cnv_p_cnv_cod = {0}
                                            AND cnv_p_id = 'INTEGRACAO_RES'",
                               codigoConvenio)
                  .AsNoTracking()
                  .FirstOrDefaultAsync();

                // A missing parameter only logs and returns, leaving every field of cfg unchanged
                // and raising no exception.
                if (uinParam == null || string.IsNullOrEmpty(uinParam.valor))
                {
                    Console.WriteLine($"Parâmetro INTEGRACAO_RES não encontrado para convênio: {codigoConvenio}");
                    return;
                }

                var uinCod = uinParam.valor;


                var fenretixConnects = await context.FenretixConnect
                     .FromSqlRaw(@"SELECT pin.pin_config     config, 
                                             pin.pin_valor      valor,
                                             pin.pin_int_cod    its_codigo
                                      FROM pin 
                                      INNER JOIN uin ON (uin.UIN_ITS_COD = pin.PIN_INT_COD 
                                                      AND uin.uin_gcc_cod = pin.pin_gcc_cod)
                                      INNER JOIN its ON (its.its_codigo = pin.pin_int_cod)
                                      WHERE uin.uin_cod = {0}
                                         AND uin.uin_ativo = 'S'
                                         AND its.its_ativo = 'S'",
                               uinCod)
                     .AsNoTracking()
                     .ToListAsync();

                // Unlike the missing parameter, finding no pin rows is an error; the catch below
                // rewraps it.
                if (fenretixConnects == null || !fenretixConnects.Any())
                {
                    throw new Exception("Configurações não encontradas para uin_cod: " + uinCod);
                }

                // Keys are trimmed and upper-cased, and a null config becomes the empty key; when
                // rows share a key the last one in query order wins, e.g. ' client_key ' = A
                // followed by 'CLIENT_KEY' = B gives CLIENT_KEY = B.
                var dict = fenretixConnects
                  .GroupBy(r => (r.config ?? "").Trim().ToUpperInvariant())
                  .ToDictionary(g => g.Key, g => g.Last().valor,
                                StringComparer.OrdinalIgnoreCase);

                // A config name absent from the rows leaves the matching cfg field null.
                cfg.client_key = dict.GetValueOrDefault("CLIENT_KEY");
                cfg.client_secret = dict.GetValueOrDefault("CLIENT_SECRET");
                cfg.oid = dict.GetValueOrDefault("OID");
                cfg.url = dict.GetValueOrDefault("URL_GENERICA");
                cfg.key = dict.GetValueOrDefault("KEY");

                cfg.product_id = "smart";


                Console.WriteLine($"Configuração carregada com sucesso para uin_cod: {uinCod}");
            }
            catch (Exception ex)
            {
                // Every failure, the not-found exception above included, becomes a plain Exception
                // with a prefixed message; only the original message is carried over, not the
                // exception itself.
                throw new Exception("Falha ao carregar os dados de comunicação: " + ex.Message);
            }
        }





    }


}
