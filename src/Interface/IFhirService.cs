/*
 * Declares synchronous, string-returning calls that authenticate with an osmCnv value, list
 * templates, and pick a template id out of template JSON by name. It also declares calls that
 * fetch a template's variables and run a template for assistencial or ambulatorial data.
 */
using System;
using worker_rac.Modelo;

namespace worker_rac.Interface
{
    public interface IFhirService
    {
        // AUTENTICAÇÃO
        bool Autenticar(string osmCnv);

        // TEMPLATES
        string BuscaTemplates();
        string RetornaIdTemplate(string jsonTemplate, String templateName);
        string BuscaVariaveisTemplates(String idTemplate);

        // EXECUÇÃO DE TEMPLATES
        string ExecutaTemplateAssistencial(string idTemplate, OsmAssitencialFenretixEnvio osmAssistencialFenretixEnvio, Nullable<short> osmSerie, Nullable<int> osmNumero, int pacReg);
        string ExecutaTemplateAmbulatorial(string idTemplate, HspAmbulatorialFenretixEnvio hspAmbulatorialFenretixEnvio, Nullable<short> hspNum, int pacReg);

    }
}
