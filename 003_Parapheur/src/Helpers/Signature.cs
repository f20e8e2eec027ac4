/*
 * Converts between the TypeSignature enum and display text: enum values map to resource strings,
 * and a string maps back through case-sensitive substring tests.
 */
using Module.Parapheur.Modeles;

namespace Module.Parapheur.Helpers;

internal class Signature
{
    public static string ObtenirTypeSignature(Modeles.TypeSignature typeSignature)
    {
        if (typeSignature == Modeles.TypeSignature.Manuscrite)
        {
            return Resources.Manuscrite;
        }

        if (typeSignature == Modeles.TypeSignature.Scannee)
        {
            return Resources.Scannee;
        }
        
        if (typeSignature == Modeles.TypeSignature.Horodatee)
        {
            return Resources.SignatureHorodatee;
        }

        // Any value other than the three tested ones gets the electronic label.
        return Resources.Electronique;
    }

    public static Modeles.TypeSignature ObtenirTypeSignature(string typeSignature)
    {
        // Checked in order and with Contains, so "Horodate" also matches "Horodatee"; unmatched
        // text, including an empty string, gives Electronique.
        if (typeSignature.Contains("Manuscrite"))
        {
            return Modeles.TypeSignature.Manuscrite;
        }

        if (typeSignature.Contains("Scannee"))
        {
            return Modeles.TypeSignature.Scannee;
        }

        if (typeSignature.Contains("Horodate"))
        {
            return Modeles.TypeSignature.Horodatee;
        }

        return Modeles.TypeSignature.Electronique;
    }
}
