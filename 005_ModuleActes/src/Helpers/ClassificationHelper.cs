/*
 * Turns a flat list of nomenclature classifications into display-ready lists, picking entries by
 * their Nature value ("date", "matiere" or "nature") and stripping "&nbsp;" markup from codes and
 * labels. ChargerMatieres keeps the number of removed "&nbsp;" as an indentation depth, which
 * ObtenirLibelleMatiere later renders as leading spaces. RangementMatieres orders subjects by
 * dotted numeric code, so codes must already be cleaned before sorting.
 */
using MudBlazor;
using System.Collections.Generic;
using Partage.Composants.Helpers;
using Module.Actes.ClientApi;
using Module.Actes.Modeles;
using Module.Actes.Nomenclature.Modeles;

namespace Module.Actes.Helpers
{
    
    public class ClassificationHelper
    {
        public Module.Actes.ClientApi.Nomenclature ClientNomenclature { get; set; }

        public ClassificationHelper(Module.Actes.ClientApi.Nomenclature clientNomenclature)
        {
            ClientNomenclature = clientNomenclature;    
        }

        /// <summary>
        /// Returns the date parsed from the Libelle of the first non-null entry whose Nature is
        /// "date"; later date entries are ignored because the loop returns on its first pass.
        /// </summary>
        public static DateTime ChargerDateClassification(List<Module.Actes.Nomenclature.Modeles.Classification> classifications)
        {
            
            foreach (Module.Actes.Nomenclature.Modeles.Classification classification in classifications.Where(classification => classification != null && classification.Nature == "date"))
            {
                // An empty or null label gives DateTime.MinValue, the same value as when no date
                // entry exists; a non-empty label that DateTime.Parse cannot read throws
                // FormatException.
                return !String.IsNullOrEmpty(classification.Libelle) ? DateTime.Parse(classification.Libelle) : DateTime.MinValue;
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Collects the non-null children of every "matiere" entry, one level deep, as new objects
        /// carrying only cleaned Code and Libelle; a null list makes Any throw
        /// ArgumentNullException.
        /// </summary>
        public static List<Module.Actes.Nomenclature.Modeles.Classification> ChargerMatieresEnfants(List<Module.Actes.Nomenclature.Modeles.Classification> classifications)
        {
            List<Module.Actes.Nomenclature.Modeles.Classification> matieresEnfants = new List<Module.Actes.Nomenclature.Modeles.Classification>();

            if (!classifications.Any())
            {
                return matieresEnfants;
            }

            foreach (Module.Actes.Nomenclature.Modeles.Classification classification in classifications.Where(classification => classification != null))
            {
                if (classification != null && classification.Nature == "matiere")
                {
                    foreach(Module.Actes.Nomenclature.Modeles.Classification enfant in classification.Enfants)
                    {
                        if(enfant != null)
                        {
                            // Each child needs non-null Code and Libelle, and its "matiere" parent
                            // a non-null Enfants list, or a NullReferenceException is thrown.
                            matieresEnfants.Add(new Module.Actes.Nomenclature.Modeles.Classification { Code = enfant.Code.Replace("&nbsp;", ""), Libelle = enfant.Libelle.Replace("&nbsp;", "") });
                        }
                    }
                }
            }
            return matieresEnfants;
        }

         /// <summary>
         /// Returns the "matiere" entries themselves rather than their children, copied with
         /// cleaned Code and Libelle only, so their Enfants are dropped.
         /// </summary>
         public static List<Module.Actes.Nomenclature.Modeles.Classification> ChargerCategorieMatieres(List<Module.Actes.Nomenclature.Modeles.Classification> classifications)
        {
            List<Module.Actes.Nomenclature.Modeles.Classification> categorieMatieres = new List<Module.Actes.Nomenclature.Modeles.Classification>();

            if (!classifications.Any())
            {
                return categorieMatieres;
            }

            foreach (Module.Actes.Nomenclature.Modeles.Classification classification in classifications.Where(classification => classification != null))
            {
                if (classification != null && classification.Nature == "matiere")
                {
                    categorieMatieres.Add(new Module.Actes.Nomenclature.Modeles.Classification { Code = classification.Code.Replace("&nbsp;", ""), Libelle = classification.Libelle.Replace("&nbsp;", "") });
                }
            }
            return categorieMatieres;
        }

        /// <summary>
        /// Same selection as ChargerMatieresEnfants, but each copy also records its depth in
        /// NombreTabulation.
        /// </summary>
        public static List<Module.Actes.Nomenclature.Modeles.Classification> ChargerMatieres(List<Module.Actes.Nomenclature.Modeles.Classification> classifications)
        {
            List<Module.Actes.Nomenclature.Modeles.Classification> matieres = new List<Module.Actes.Nomenclature.Modeles.Classification>();

            if (!classifications.Any())
            {
                return matieres;
            }

            foreach (Module.Actes.Nomenclature.Modeles.Classification classification in classifications.Where(classification => classification != null))
            {
                if (classification != null && classification.Nature == "matiere")
                {
                    foreach (Module.Actes.Nomenclature.Modeles.Classification enfant in classification.Enfants)
                    {
                        if (enfant != null)
                        {
                            // Depth is the number of "&nbsp;" occurrences in the raw code:
                            // "&nbsp;&nbsp;1.2" splits into three parts, giving 3 - 1 = 2, while a
                            // code with none gives 0.
                            matieres.Add(new Module.Actes.Nomenclature.Modeles.Classification { Code = enfant.Code.Replace("&nbsp;", ""), Libelle = enfant.Libelle.Replace("&nbsp;", ""), NombreTabulation = enfant.Code.Split("&nbsp;").Count() - 1 }) ;
                        }
                    }
                }
            }
            return matieres;
        }

        public static List<Module.Actes.Nomenclature.Modeles.Classification> ChargerNatures(List<Module.Actes.Nomenclature.Modeles.Classification> classifications)
        {
            List<Module.Actes.Nomenclature.Modeles.Classification> natures = new List<Module.Actes.Nomenclature.Modeles.Classification>();

            if (!classifications.Any())
            {
                return natures;
            }

            foreach (Module.Actes.Nomenclature.Modeles.Classification classification in classifications.Where(classification => classification != null))
            {
                if (classification != null && classification.Nature == "nature")
                {
                    // Unlike the subject copies, Enfants is assigned by reference, so the returned
                    // entry and the source share one children list.
                    natures.Add(new Module.Actes.Nomenclature.Modeles.Classification { Code = classification.Code.Replace("&nbsp;",""), Libelle = classification.Libelle.Replace("&nbsp;",""), Enfants = classification.Enfants });
                }
            }
            return natures;
        }

        /// <summary>
        /// Sorts the given list in place and returns that same instance; only an empty input yields
        /// a new list.
        /// </summary>
        public static List<Module.Actes.Nomenclature.Modeles.Classification> RangementMatieres(List<Module.Actes.Nomenclature.Modeles.Classification> matieresBase)
        {
            if(!matieresBase.Any())
            {
                return new List<Module.Actes.Nomenclature.Modeles.Classification>();
            }
            return TrieDesMatieres(matieresBase);
        }
        private static List<Module.Actes.Nomenclature.Modeles.Classification> TrieDesMatieres(List<Module.Actes.Nomenclature.Modeles.Classification> matieres)
        {

            matieres.Sort((x, y) => CompareCode(x.Code, y.Code));

            return matieres;
        }

        /// <summary>
        /// Compares dotted codes segment by segment as integers, so "1.10" follows "1.2" (10 &gt;
        /// 2) where a string comparison would put it first; when all shared segments match, the
        /// shorter code comes first, so "1" precedes "1.2".
        /// </summary>
        private static int CompareCode(string codeX, string codeY)
        {
            string[] xParts = codeX.Split('.');
            string[] yParts = codeY.Split('.');

            for (int i = 0; i < Math.Min(xParts.Length, yParts.Length); i++)
            {
                // int.Parse throws on any non-numeric or empty segment, such as one left by a
                // trailing dot or by leftover "&nbsp;" text.
                int xNumber = int.Parse(xParts[i]);
                int yNumber = int.Parse(yParts[i]);

                if (xNumber != yNumber)
                {
                    return xNumber.CompareTo(yNumber);
                }
            }

            return xParts.Length.CompareTo(yParts.Length);
        }

        /// <summary>
        /// One space per depth level; zero or negative depth gives no indent.
        /// </summary>
        private static string AjouterEspaces(Module.Actes.Nomenclature.Modeles.Classification matiere)
        {
            if (matiere.NombreTabulation < 1)
            {
                return string.Empty;
            }

            return new string(' ', matiere.NombreTabulation);
        }

        /// <summary>
        /// Formats a subject as "Code - Libelle" after its indent unless the label already contains
        /// the code; Code "1.2", Libelle "Budget", depth 2 gives "  1.2 - Budget".
        /// </summary>
        public static string ObtenirLibelleMatiere(Module.Actes.Nomenclature.Modeles.Classification matiere)
        {
            if(matiere == null)
            {
                return string.Empty;
            }
            if (matiere.Libelle.Contains(matiere.Code))
            {
                return AjouterEspaces(matiere) + matiere.Libelle;
            }

            return AjouterEspaces(matiere) + $"{matiere.Code} - {matiere.Libelle}";
        }


        /// <summary>
        /// Looks up a subject by exact code and formats the first match without indentation; a null
        /// or empty list, an empty code, or no match all give an empty string.
        /// </summary>
        public static string ObtenirLibelleMatiere(string codeMatiere, List<Module.Actes.Nomenclature.Modeles.Classification> matireres)
        {
            string libelle = string.Empty;

            if (matireres == null)
            {
                return libelle;
            }

            if (string.IsNullOrEmpty(codeMatiere) || !matireres.Any())
            {
                return libelle;
            }

            IEnumerable<Module.Actes.Nomenclature.Modeles.Classification> matieresResult = matireres.Where(m => m.Code == codeMatiere);

            if (!matieresResult.Any())
            {
                return libelle;
            }

            libelle = matieresResult.FirstOrDefault().Libelle;

            // A match with an empty label falls back to the bare code rather than to an empty
            // string.
            if (string.IsNullOrEmpty(libelle))
            {
                return codeMatiere;
            }

            if (libelle.Contains(codeMatiere))
            {
                return libelle;
            }

            return $"{codeMatiere} - {libelle}";

        }

    }
    
}
