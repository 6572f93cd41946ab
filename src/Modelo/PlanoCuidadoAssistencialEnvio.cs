/*
 * Holds one care-plan entry of three nullable strings copied unchanged by the constructor. A list
 * of these is sent under the "planoCuidados" key by OsmAssitencialFenretixEnvio.PopularVariables.
 */
namespace worker_rac.Modelo
{
    public class PlanoCuidadoAssistencialEnvio
    {
        public string? statusPlanoCuidados { get; set; }

        public string? textoPlanoCuidados { get; set; }

        public string? tipoPlanoCuidados { get; set; }

        public PlanoCuidadoAssistencialEnvio(string statusPlanoCuidados, string textoPlanoCuidados, string tipoPlanoCuidados)
        {
            this.statusPlanoCuidados = statusPlanoCuidados;
            this.textoPlanoCuidados = textoPlanoCuidados;
            this.tipoPlanoCuidados = tipoPlanoCuidados;
        }
    }
}
