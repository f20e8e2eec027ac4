/*
 * Signature kinds with explicit values, so stored numbers stay stable if members move.
 */
namespace Module.Parapheur.Modeles
{
    [Serializable]
    public enum TypeSignature
    {
        Electronique = 0,
        Manuscrite = 1,
        Scannee = 2,
        Horodatee = 3,
    }
}
