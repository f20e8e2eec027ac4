/*
 * One history entry: a dated state change with the state id and label, a user name and a comment.
 */
using Module.Actes.Nomenclature.Modeles;

namespace Module.Actes.Modeles
{
    /// <summary>
    /// Classe métier Historique
    /// </summary>
    public class Historique
    {
        public string Commentaire { get; set; }
        public DateTime Date { get; set; }
        public int IdEtat { get; set; }
        public string Etat { get; set; }
        public string Utilisateur { get; set; }
    }
}
