using System;
using System.Linq;
using worker_rac.Context;
using worker_rac.Entity;

namespace worker_rac.Services
{
    /// <summary>
    /// Resolves the active structured template from the pin configuration row.
    /// </summary>
    public class TemplateService : ITemplateService
    {
        private readonly IServiceScopeFactory _serviceScopeFactory;

        public TemplateService(IServiceScopeFactory serviceScopeFactory)
        {
            _serviceScopeFactory = serviceScopeFactory;
        }

        /// <summary>
        /// Returns the TP_TEMPLATE text, or null when the pin row or a matching template is
        /// missing.
        /// </summary>
        public string BuscarIdTemplateRac()
        {
            using (var scope = _serviceScopeFactory.CreateScope())
            {
                // Obtém a instância do serviço PinDb para acessar a tabela pin
                var pinDb = scope.ServiceProvider.GetRequiredService<PinDb>();

                // Busca o pin com base em PIN_INT_COD = 'RESFENRETIX' e PIN_CONFIG = 'RAC_ESTRUTURADA'
                var pin = pinDb.Pins
                    .Where(x => x.PinIntCod == "RESFENRETIX" && x.PinConfig == "RAC_ESTRUTURADA")
                    .FirstOrDefault();

                // Verifica se encontrou o pin
                if (pin == null)
                {
                    return null;
                }

                // Converte o valor do pin para Int32?, tratando conversões inválidas
                int? versao = null;
                // A non-numeric PinValor leaves versao null. The query then compares TpVersao
                // against null, so EF looks for rows with a null version rather than failing.
                if (int.TryParse(pin.PinValor, out int valorConvertido))
                {
                    versao = valorConvertido;
                }

                // Obtém a instância do serviço TemplateDb para acessar a tabela template_fenretix
                var templateDb = scope.ServiceProvider.GetRequiredService<TemplateDb>();

                // Busca o TP_TEMPLATE com base em TP_PIN_INT_COD, TP_PIN_CONFIG e TP_VERSAO
                var template = templateDb.TemplatesFenretix
                    .Where(x =>
                        x.TpPinIntCod == pin.PinIntCod &&
                        x.TpPinConfig == pin.PinConfig &&
                        x.TpVersao == versao)
                    .Select(t => t.TpTemplate)
                    .FirstOrDefault();

                // If several rows match, FirstOrDefault has no ordering, so the choice among them
                // is not defined.
                return template;
            }
        }


    }
}
