/*
 * Carries ten string settings and has no logic of its own; url, admin_user and admin_password are
 * declared non-nullable, and the other seven may be null.
 */
namespace worker_rac.Modelo
{
    public class Autenticacao
    {
        public string url { get; set; }
        public string? key { get; set; }
        public string? pin_config { get; set; }
        public string? pin_valor { get; set; }
        public string? product_id { get; set; }
        public string admin_user { get; set; }
        public string admin_password { get; set; }
        public string? client_key { get; set; }
        public string? client_secret { get; set; }
        public string? oid { get; set; }
    }
}
