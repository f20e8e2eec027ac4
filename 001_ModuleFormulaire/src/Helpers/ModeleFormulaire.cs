/*
 * Turns a form model's stored JSON component tree into a flat list of Key entries that name its
 * data fields. GetComponents parses the JSON, and GetComponentKeys then walks each component
 * recursively. Layout components (columns, fieldsets, panels, tables and tabs) only pass their
 * children on. Containers are flattened into underscore-joined names, and array-like components
 * carry their children's keys in ArrayKeys with dot-joined names. GetKey decides which components
 * yield a key, KeyExiste matches keys by label and field, and ObtenirLibelleNature separately
 * joins a model's nature labels.
 */
using Module.Formulaire.Modeles;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Module.Formulaire.Helpers
{
    public static class ModeleFormulaire
    {
        /// <summary>
        /// An empty or null string gives an empty list without any parsing.
        /// </summary>
        public static List<Component> GetComponents(this Modeles.ModeleFormulaire modeleFormulaire)
        {
            if (string.IsNullOrEmpty(modeleFormulaire.Components))
            {
                return new List<Component>();
            }

            return JsonConvert.DeserializeObject<List<Component>>(modeleFormulaire.Components);
        }

        /// <summary>
        /// The first matching branch returns, so a component with columns is handled only as
        /// columns whatever its Type. Keys gathered from different branches or columns are not
        /// deduplicated.
        /// </summary>
        public static List<Key> GetComponentKeys(Component component)
        {
            var keys = new List<Key>();

            if (component != null && (component.Columns?.Any() ?? false))
            {
                foreach (var column in component.Columns)
                {
                    if (column?.Components?.Any() ?? false)
                    {
                        column.Components.ForEach(colComp =>
                        {
                            keys.AddRange(GetComponentKeys(colComp));
                        });
                    }
                }

                return keys;
            }

            // KeyExiste here only drops repeats within the container's own result.
            if (component.Type == "container")
            {
                foreach (var item in GetContainerKeys(component))
                {
                    if (!KeyExiste(keys, item))
                    {
                        keys.Add(item);
                    }
                }

                return keys;
            }

            // An array-like component gives one key whose ArrayKeys hold its children, and those
            // children stay out of the flat list.
            if (component.Tree)
            {
                var key = GetKey(component);

                if (key is not null && !KeyExiste(keys, key))
                {
                    var treeKeys = GetArrayKeys(component);
                    key.ArrayKeys = treeKeys;
                    keys.Add(key);
                }

                return keys;
            }

            if (component.Type == "fieldset" || component.Type == "panel")
            {
                component.Components.ToList().ForEach(element =>
                {
                    keys.AddRange(GetComponentKeys(element));
                });
                return keys;
            }

            if (component.Type == "table")
            {
                var rowCollection = component.GetRows();
                if (rowCollection is null)
                {
                    return keys;
                }

                foreach (var rows in rowCollection)
                {
                    // Each row holds cells whose components are walked, and null ones are skipped.
                    foreach (var row in rows.ToList())
                    {
                        foreach (var comp in row.Components)
                        {
                            if (comp is not null)
                            {
                                keys.AddRange(GetComponentKeys(comp));
                            }
                        }
                    }
                }

                return keys;
            }

            if (component.Type == "tabs")
            {
                if (component.Components is null)
                {
                    return keys;
                }

                // Each tab's own Components are its content, so tabs add no key themselves.
                component.Components.ToList().ForEach(comp =>
                {
                    comp.Components.ToList().ForEach(tabComp =>
                    {
                        keys.AddRange(GetComponentKeys(tabComp));
                    });
                });

                return keys;
            }

            // Anything else is a leaf with one key, unless GetKey rejects it.
            var key2 = GetKey(component);

            if (key2 is not null && !KeyExiste(keys, key2))
            {
                keys.Add(key2);
            }

            return keys;
        }

        /// <summary>
        /// Prefixes each direct child's label and field with the container's, joined by '_'.
        /// Container 'Adresse'/'adr' with child 'Ville'/'ville' gives 'Adresse_Ville'/'adr_ville',
        /// and a nested container yields 'Outer_Inner_Child'. A container that GetKey rejects still
        /// lends its raw Label and Key as the prefix.
        /// </summary>
        private static List<Key> GetContainerKeys(Component colonne)
        {
            var parentKey = GetKey(colonne) ?? new Key { Label = colonne.Label, Field = colonne.Key, ArrayKeys = new List<Key>() };
            var containerComponents = colonne.Components;

            var containerKeys = new List<Key>();

            foreach (var component in containerComponents)
            {
                // Récupérer l'id parent et supprimer le component fantômes générés par le formulaire
                var key = GetKey(component);

                // This check runs before the container test, so a nested container without a label
                // is dropped along with all its children.
                if (key is null || component.Type == "content")
                {
                    continue;
                }

                if (component.Type == "container")
                {
                    foreach (var item in GetContainerKeys(component))
                    {
                        item.Label = parentKey.Label + "_" + item.Label;
                        item.Field = parentKey.Field + "_" + item.Field;

                        containerKeys.Add(item);
                    }

                    continue;
                }

                key.Label = parentKey.Label + "_" + key.Label;
                key.Field = parentKey.Field + "_" + key.Field;

                containerKeys.Add(key);
            }

            return containerKeys;
        }

        /// <summary>
        /// Null means no data field: buttons, file inputs and components without a label.
        /// </summary>
        private static Key GetKey(Component colonne)
        {
            if (colonne.Type == "button" || colonne.Type == "file" || string.IsNullOrEmpty(colonne.Label))
            {
                return null;
            }

            return new Key
            {
                Label = colonne.Label,
                Field = colonne.Key,
                ArrayKeys = new List<Key>()
            };
        }

        /// <summary>
        /// Builds keys for an array-like component's children, skipping rejected and repeated ones.
        /// Nested arrays get dotted paths: array 'T'/'t' holding array 'S'/'s' holding field
        /// 'L'/'l' gives S.ArrayKeys = ['T.S.L'] with field 't.s.l'. The prefixes passed down make
        /// a third level read 'T.S.U.M'. The outermost array's direct children keep their plain
        /// names.
        /// </summary>
        private static List<Key> GetArrayKeys(Component colonne, string prefixLabel = "", string prefixField = "")
        {
            var components = colonne.Components;
            var titres = new List<Key>();

            foreach (var component in components)
            {
                // Récupérer l'id parent et supprimer le component fantômes générés par le formulaire
                var key = GetKey(component);

                // Si la clef est null ou exite déjà, on passe à la suivante
                if (key is null || KeyExiste(titres, key))
                {
                    continue;
                }

                // Si le component concerné est lui-même un tableau
                if (component.Tree)
                {
                    // On récupère toutes les clefs du sous-tableau
                    var arrayKeys = GetArrayKeys(component, colonne.Label + ".", colonne.Key + ".");

                    // On met à jour les sous clefs pour avoir "parent.child"
                    foreach (var arrayKey in arrayKeys)
                    {
                        arrayKey.Label = $"{prefixLabel}{colonne.Label}.{component.Label}.{arrayKey.Label}";
                        arrayKey.Field = $"{prefixField}{colonne.Key}.{component.Key}.{arrayKey.Field}";
                    }

                    // On les affectes à la clef en cours
                    key.ArrayKeys = arrayKeys;
                }

                titres.Add(key);
            }

            return titres;
        }

        /// <summary>
        /// Labels follow the order of the natures list, not of IdsNature. Natures 1 'A', 2 'B', 3
        /// 'C' with IdsNature [3, 1] give 'A, C', and ids with no matching nature are ignored.
        /// </summary>
        public static string ObtenirLibelleNature(Modeles.ModeleFormulaire dossier, List<Modeles.Nature> natures)
        {
            if (natures == null)
            {
                return string.Empty;
            }

            var naturesDossier = natures.Where(n => dossier.IdsNature.Contains(n.Id)).ToList();
            return string.Join(", ", naturesDossier.Select(n => n.Libelle));
        }

        /// <summary>
        /// ArrayKeys are not compared, so array keys with the same names but different children
        /// count as equal.
        /// </summary>
        private static bool KeyExiste(List<Key> keys, Key key)
        {
            return keys.Any(k => k.Label == key.Label && k.Field == key.Field);
        }
    }
}
