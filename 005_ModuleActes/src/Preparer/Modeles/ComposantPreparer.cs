/*
 * Pairs a render fragment with the label shown for it, so both travel together.
 */
using Microsoft.AspNetCore.Components;

namespace Module.Actes.Preparer.Modeles;

public class ComposantPreparer
{
    public RenderFragment Composant { get; set; }
    public string Libelle { get; set; }

    public ComposantPreparer(RenderFragment composant, string libelle)
    {
        Composant = composant;
        Libelle = libelle;
    }
}
