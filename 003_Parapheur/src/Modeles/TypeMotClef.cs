/*
 * Value types a keyword can hold, each with a French display label in its Description.
 */
using System.ComponentModel;

namespace Module.Parapheur.Modeles
{
    public enum TypeMotClef
    {
        [Description("Date")]
        Date,

        [Description("Chaîne de caractères")]
        Chaine,

        [Description("Nombre")]
        Nombre
    }
}
