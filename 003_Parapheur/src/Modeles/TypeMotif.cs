/*
 * Two kinds of reason, one for a visa and one for a refusal.
 */
namespace Module.Parapheur.Modeles
{
    public enum TypeMotif
    {
        Visa,
        Refus
    }
}
