/*
 * Links an organisation and a nature to a form through their integer identifiers, with its own Id.
 */
namespace Module.Formulaire.Modeles
{
    public class Association
    {
        #region Propriétés
        public int Id { get; set; }
        public int IdentifiantOrganisation { get; set; }
        public int IdentifiantNature { get; set; }
        public int IdentifiantFormulaire { get; set; }
        #endregion
    }
}
