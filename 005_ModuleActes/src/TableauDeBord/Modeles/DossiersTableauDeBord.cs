/*
 * Groups the per-state dashboard entries under one label.
 */
using System.Collections.Generic;

namespace Module.Actes.TableauDeBord.Modeles;

public class ActesStats
{
    public string Libelle { get; set; }
    /// <summary>
    /// Initialized to an empty list, so callers can add entries without a null check.
    /// </summary>
    public List<ActesTableauDeBord> Etats { get; set; } = new();
}
