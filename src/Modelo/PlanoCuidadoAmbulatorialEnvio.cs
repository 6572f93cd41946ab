/*
 * Holds one care-plan entry of three nullable strings copied unchanged by the constructor. A list
 * of these is sent under the "planoCuidados" key by HspAmbulatorialFenretixEnvio.PopularVariables.
 */
namespace worker_rac.Modelo
{
    public class PlanoCuidadoAmbulatorialEnvio
    {
        public string? statusPlanoCuidados { get; set; }

        public string? textoPlanoCuidados { get; set; }

        public string? tipoPlanoCuidados { get; set; }

        public PlanoCuidadoAmbulatorialEnvio(string statusPlanoCuidados, string textoPlanoCuidados, string tipoPlanoCuidados)
        {
            this.statusPlanoCuidados = statusPlanoCuidados;
            this.textoPlanoCuidados = textoPlanoCuidados;
            this.tipoPlanoCuidados = tipoPlanoCuidados;
        }
    }
}
