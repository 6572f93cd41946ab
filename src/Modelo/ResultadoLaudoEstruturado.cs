/*
 * Holds one code, attribute and value triple; the constructor copies its capitalized parameters
 * into the lowercase properties without checks.
 */
namespace worker_rac.Modelo
{
    public class ResultadoLaudoEstruturado
    {
        public string codigo { get; set; }
        public string atributo { get; set; }
        public string valor { get; set; }

        public ResultadoLaudoEstruturado(string Codigo, string Atributo, string Valor)
        {
            codigo = Codigo;
            atributo = Atributo;
            valor = Valor;
        }
    }
}
