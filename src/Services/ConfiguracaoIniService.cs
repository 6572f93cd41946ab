/*
 * Builds the worker's run settings from three rows under the SMART group, which it reads through
 * the repository one after another. When the cycle-time row is missing or empty, the cycle time
 * falls back to the appsettings value WorkerRac:tempociclo. Only that fallback sets
 * UsandoConfiguracaoPadrao and the message. The search period and its type fall back silently to 0
 * and "D".
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using worker_rac.Entity;
using worker_rac.Interface;
using worker_rac.Modelo;

namespace worker_rac.Services
{
    public class ConfiguracaoIniService : IConfiguracaoIniService
    {
        private readonly IConfiguracaoRepository _configuracaoRepository;
        private readonly ILogger<ConfiguracaoIniService> _logger;

        /// <summary>
        /// Every ObterConfiguracoesWorkerAsync call writes this field and then copies it into the
        /// result, so it holds the last cycle time read.
        /// </summary>
        private int tempoCicloExecucao;

        public ConfiguracaoIniService(IConfiguracaoRepository configuracaoRepository, ILogger<ConfiguracaoIniService> logger)
        {
            _configuracaoRepository = configuracaoRepository;
            _logger = logger;
        }

        public async Task<ConfiguracaoIniWorker> ObterConfiguracoesWorkerAsync()
        {
            var config = new ConfiguracaoIniWorker();
            bool usandoPadrao = false;

            var configTempoCiclo = await ObterConfiguracaoPorChaveAsync("SMART", "RSP_INTER");

            if (string.IsNullOrEmpty(configTempoCiclo?.Valor))
            {
                // int.Parse throws on a non-numeric value, here and at the other parses, so a bad
                // value fails the whole call instead of falling back.
                tempoCicloExecucao = int.Parse(WorkerIntegracao.GerenciadorConfiguracoes.AppSetting["WorkerRac:tempociclo"]);
                usandoPadrao = true;
                config.MensagemConfiguracao = "Usando configuração padrão do appsettings";
            }
            else
            {
                tempoCicloExecucao = int.Parse(configTempoCiclo.Valor);
            }

            var configPeriodoBusca = await ObterConfiguracaoPorChaveAsync("SMART", "RSP_PERIOD");
            config.PeriodoBusca = string.IsNullOrEmpty(configPeriodoBusca?.Valor) ? 0 : int.Parse(configPeriodoBusca.Valor);

            var configTipoPeriodo = await ObterConfiguracaoPorChaveAsync("SMART", "RSP_PERDMA");
            config.TipoPeriodo = string.IsNullOrEmpty(configTipoPeriodo?.Valor) ? "D" : configTipoPeriodo.Valor;

            config.TempoCicloExecucao = tempoCicloExecucao;
            config.UsandoConfiguracaoPadrao = usandoPadrao;

            return config;
        }

        /// <summary>
        /// Returns the repository's row, or null; the caller above treats null like an empty value
        /// through the ?. operator.
        /// </summary>
        public async Task<Ini> ObterConfiguracaoPorChaveAsync(string ingCod, string codigo)
        {
            var config = await _configuracaoRepository.ObterPorChaveAsync(ingCod, codigo);
            return config;
        }
    }
}
