/*
 * Export kinds, each one with a lowercase Description text.
 */
using System.ComponentModel;

namespace Module.Formulaire.Modeles
{
    public enum TypeExportEnum
    {
        [Description("formulaire")]
        Formulaire,

        [Description("modele")]
        Modele
    }
}
