/*
 * Holds one diagnosis entry. The constructor copies six arguments as given and escapes backslashes
 * in the description. A list of these is sent under the "condicoesClinicas" key by
 * HspAmbulatorialFenretixEnvio.PopularVariables.
 */
namespace worker_rac.Modelo
{
    public class DiagnosticoAmbulatorialEnvio
    {
        public string tipoDiagnosticoPrincipal { get; set; }

        public string codigoDiagnosticoCID { get; set; }

        public string descricaoDiagnosticoCID { get; set; }

        public string statusDiagnostico { get; set; }

        public string tipoDiagnostico { get; set; }

        public string observacaoDiagnostico { get; set; }

        public DateTime? dataRegistroDiagnostico { get; set; }


        public DiagnosticoAmbulatorialEnvio(string tipoDiagnosticoPrincipal, string codigoDiagnosticoCID, string descricaoDiagnosticoCID, string statusDiagnostico, string tipoDiagnostico, string observacaoDiagnostico, DateTime? dataRegistroDiagnostico)
        {
            this.tipoDiagnosticoPrincipal = tipoDiagnosticoPrincipal;
            this.codigoDiagnosticoCID = codigoDiagnosticoCID;
            // Each backslash is doubled, so a text holding one backslash is stored with two. A
            // null description throws NullReferenceException here because Replace is called on it.
            // Only the constructor does this; a later direct assignment to the property is stored
            // as is.
            this.descricaoDiagnosticoCID = descricaoDiagnosticoCID.Replace("\\", "\\\\");
            this.statusDiagnostico = statusDiagnostico;
            this.tipoDiagnostico = tipoDiagnostico;
            this.observacaoDiagnostico = observacaoDiagnostico;
            this.dataRegistroDiagnostico = dataRegistroDiagnostico;
        }
    }
}
