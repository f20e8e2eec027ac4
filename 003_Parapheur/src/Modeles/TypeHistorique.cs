/*
 * History categories for a document, a visa circuit, a signature circuit and a model.
 */
namespace Module.Parapheur.Modeles
{
    public enum TypeHistorique
    {
        Document,
        CircuitVisa,
        CircuitSignature,
        Modele
    }
}
