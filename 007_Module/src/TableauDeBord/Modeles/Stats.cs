/*
 * Dashboard data models: Stats groups a labelled list of FactureTableauDeBord entries with a
 * reception flag, and OptionTableauDeBord carries an option name and label for the shared
 * dashboard option interface.
 */
using System.Collections.Generic;
using Partage.Composants.TableauDeBord.Modeles;

namespace Module.Facture.TableauDeBord.Modeles;

public class FactureTableauDeBord
{
    public int Etat { get; set; }

    public int Valeur { get; set; }

    public string Libelle { get; set; }

    public bool EstReception { get; set; }
}

public class Elements
{
    public int Etat { get; set; }

    public string Libelle { get; set; }

    public int Valeur { get; set; }

    public bool EstReception { get; set; }
}

public class OptionTableauDeBord : IOptionTableauDeBord
{
    public bool DiagrammeCirculaire { get; set; }

    public string Libelle { get; set; }

    public string NomOption { get; set; }


    /// <summary>
    /// Sets only the name and label; DiagrammeCirculaire stays false until assigned.
    /// </summary>
    public OptionTableauDeBord(string nomOption, string libelle)
    {
        NomOption = nomOption;
        Libelle = libelle;
    }

    /// <summary>
    /// Leaves every property at its default.
    /// </summary>
    public OptionTableauDeBord()
    {
    }
}

public class Stats
{
    public List<FactureTableauDeBord> Elements { get; set; }

    public bool EstReception { get; set; }

    public string Libelle { get; set; }
}
