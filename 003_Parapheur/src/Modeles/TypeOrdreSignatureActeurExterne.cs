/*
 * Signing order for external actors, with a lowercase key in each Description.
 */
using System.ComponentModel;

namespace Module.Parapheur.Modeles
{
    public enum TypeOrdreSignatureActeurExterne
    {
        [Description("sequentiel")]
        Sequentiel,
        [Description("parallele")]
        Parallele
    }
}
