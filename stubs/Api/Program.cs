// Bouchon du backend de l'Intranet : il sert l'application WebAssembly et l'API, sur un magasin en mémoire.
using Api.Donnees;
using Api.Points;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://localhost:5000");
// Fichiers de l'application (wwwroot de l'Intranet, _framework, _content) servis depuis les projets construits.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddSingleton<Magasin>();
builder.Services.AddSingleton(s => DonneesSae.Charger(s.GetRequiredService<IWebHostEnvironment>()));
builder.Services.AddSingleton(s => DonneesFormulaire.Charger(s.GetRequiredService<IWebHostEnvironment>(), s.GetRequiredService<Magasin>()));
// Dossiers d'iXParapheur, partagés avec les modules qui y exportent (iXFacture, iXFormulaire).
builder.Services.AddSingleton(s => new MagasinParapheur(Path.Combine(s.GetRequiredService<IWebHostEnvironment>().ContentRootPath, "Donnees"), s.GetRequiredService<Magasin>().Utilisateurs));
builder.Services.AddCors(o => o.AddDefaultPolicy(p => p.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod()));

var app = builder.Build();
app.UseCors();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

app.MapAuthentification();
app.MapProfils();
app.MapAvatars();
app.MapSae();
app.MapActes();
app.MapHelios();
app.MapFacture();
app.MapFormulaire();
app.MapParapheur();
app.MapParapheurFormulaires();
app.MapParapheurAgent();

app.MapFallbackToFile("index.html");
app.Run();
