namespace worker_rac.Modelo
{
    /// <summary>
    /// Schedule settings for the worker. All numeric fields default to zero when nothing sets them.
    /// </summary>
    public class ConfiguracaoIniWorker
    {
        /// <summary>
        /// Tempo em minutos para definição do ciclo de execução do worker 
        /// </summary>
        public int TempoCicloExecucao { get; set; } = 0;

        /// <summary>
        /// Período da consulta por tempo adicionar ou subtrair baseado no DateTime atual
        /// </summary>
        public int PeriodoBusca { get; set; } = 0;

        /// <summary>
        /// hora, minuto, segundo, diasemana 
        /// </summary>
        public string TipoPeriodo { get; set; }

        /// <summary>
        /// Indica se o worker está usando configurações padrão ou do arquivo ini
        /// </summary>
        public bool UsandoConfiguracaoPadrao { get; set; } = false;

        /// <summary>
        /// Mensagem informativa sobre a configuração utilizada
        /// </summary>
        public string? MensagemConfiguracao { get; set; } = null;
    }
}
