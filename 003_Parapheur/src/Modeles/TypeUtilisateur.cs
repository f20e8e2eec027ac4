/*
 * Four user roles, numbered 0 to 3 in declared order.
 */
namespace Module.Parapheur.Modeles
{
    public enum TypeUtilisateur
    {
        Referent ,
        Redacteur ,
        Viseur ,
        Signataire
    }
}
