// Accessibilité : libellés ARIA que les composants posent sur les dialogues, les grilles et les onglets.

// Nomme le dialogue d'identifiant donné pour les lecteurs d'écran.
window.setDialogAriaLabel = (identifiant, libelle) => {
    const dialogue = document.getElementById(identifiant) ?? document.querySelector(`[id="${identifiant}"]`);
    (dialogue?.closest('.mud-dialog') ?? dialogue)?.setAttribute('aria-label', libelle);
};

// Nomme la grille d'identifiant donné et marque ses lignes.
window.setAccessibilityTableau = (identifiant, libelle) => {
    const grille = identifiant ? document.getElementById(identifiant) : null;
    if (!grille) return;
    grille.setAttribute('aria-label', libelle);
    grille.querySelectorAll('table').forEach(t => t.setAttribute('role', 'grid'));
};

// Donne aux onglets MudBlazor les rôles tablist / tab.
window.setAccessibilityTabs = () => {
    document.querySelectorAll('.mud-tabs-tabbar-wrapper').forEach(l => l.setAttribute('role', 'tablist'));
    document.querySelectorAll('.mud-tab').forEach(o => o.setAttribute('role', 'tab'));
};
