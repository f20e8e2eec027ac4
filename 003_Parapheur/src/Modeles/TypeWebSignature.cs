/*
 * Web signature levels from default to qualified, where each Description holds the lowercase key
 * string for that level.
 */
using System.ComponentModel;

namespace Module.Parapheur.Modeles
{
    public enum TypeWebSignature
    {
        [Description("default")]
        Default,

        [Description("simple")]
        Simple,

        /// <summary>
        /// This member's key is "avancee", not "advanced".
        /// </summary>
        [Description("avancee")]
        Advanced,

        [Description("certified")]
        Certified,

        [Description("qualified")]
        Qualified
    }
}
