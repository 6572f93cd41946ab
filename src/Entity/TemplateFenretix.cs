/*
 * Holds a template text with a version number, a timestamp and TpPin code and config strings,
 * which default to empty.
 */
using System;

namespace worker_rac.Entity
{
    public class TemplateFenretix
    {
        public int TpVersao { get; set; }
        public DateTime TpDthr { get; set; }
        public string TpPinIntCod { get; set; } = string.Empty;
        public string TpPinConfig { get; set; } = string.Empty;
        public string TpTemplate { get; set; } = string.Empty;
    }
}
