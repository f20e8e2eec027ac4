/*
 * Pairs a Parapheur with the completed forms of its users.
 */
using System.Collections.Generic;

namespace Module.Parapheur.Modeles
{
    public class DossierParapheur
    {
        public Parapheur Parapheur { get; set; }
        public List<FormulaireComplete> FormulaireUtilisateurs { get; set; }
    }
}
