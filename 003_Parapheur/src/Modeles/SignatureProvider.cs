/*
 * Signature services, where each Description holds the lowercase key string for that service.
 */
using System.ComponentModel;

namespace Module.Parapheur.Modeles
{
    public enum SignatureProvider
    {
        [Description("universign")]
        Universign = 0,
        [Description("yousign")]
        YouSign,
        /// <summary>
        /// With Universign fixed at 0, this member takes the value 2.
        /// </summary>
        [Description("yousign3")]
        YouSign3
    }
}
