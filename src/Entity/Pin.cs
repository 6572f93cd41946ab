/*
 * Holds pin table columns; the Fenretix query reads config, value and integration code.
 */
using System;

namespace worker_rac.Entity;

public class Pin
{
    public string PinIntCod { get; set; }

    public string PinConfig { get; set; }

    public string PinValor { get; set; }

    public int PinGrSes { get; set; }

    public DateTime PinDthrAlt { get; set; }
}
