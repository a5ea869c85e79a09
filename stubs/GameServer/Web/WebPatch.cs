// Part of the web server stand-in: the patch address (ResourceManager.PATCH_URLs, http://patch.example/sfp/...),
// the download server of the asset bundles. It serves the eight control files LoadControlFile reads (usf_*.abr, JSON
// tables keyed by name) and the bundles <category>/<name>.usf, each bundle the list of the asset paths it holds, one a
// line, as the engine stand-in's AssetBundle reads it (the art is missing). The sizes are the ones the bundles would
// have with their art; PatchDownloads counts the bundles sent.
using System;
using System.Linq;
using Newtonsoft.Json;

namespace GameServer.Web
{
    public sealed partial class WebServer
    {
        // Category, bundle name, size in bytes, the files the bundle holds from its folder under Loads.
        static readonly (string Category, string Name, int Size, string[] Files)[] Bundles =
        {
            ("ModelShareds", "MS_UI", 1200000, new[] { "LoadingUI.prefab" }),
            ("Maps", "Tutorial", 9400000, new[] { "Tutorial.unity" }),
            ("Characters", "Characters", 7300000, new[] { "Char_Rookie.prefab", "Char_Ranger.prefab", "Char_Veteran.prefab" }),
            ("Characters", "Monsters", 2100000, new[] { "Mon_Trooper.prefab" }),
            ("Weapons", "Weapons", 3600000, new[] { "Gun_AR501.prefab", "Gun_AR502.prefab", "Gun_AS1101.prefab" }),
            ("UI", "Lobby", 4800000, new[] { "LobbyUI.prefab" }),
            ("UI", "InGame", 2900000, new[] { "GameUI.prefab" }),
            ("Effects", "FX_MaterialImpact", 800000, new[] { "FX_HitEffects.prefab" }),
            ("Effects", "FX_Weapons_Muzzle_BulletTrail", 600000, new string[0]),
            ("Effects", "Items", 300000, new[] { "Item_SupplyBox.prefab" }),
            ("Skills", "Projectiles", 400000, new[] { "Proj_Round.prefab" }),
            ("Sounds", "SND_BGM", 3100000, new[] { "SND_BGM_Lobby.prefab" }),
            ("Sounds", "SND_UI", 500000, new[] { "UI_Attendance.prefab" }),
            ("Sounds", "SND_Effect", 900000, new[] { "SND_HitSounds.prefab" }),
            ("Sounds", "SND_Ambience", 1500000, new[] { "SND_AMB_Tutorial.prefab", "SND_AMB_Default.prefab" }),
            ("Sounds", "SND_Character", 700000, new string[0]),
        };

        int _patchDownloads;

        public int PatchDownloads { get { return _patchDownloads; } }

        // path: the lower-cased request path, /sfp/<patch>/<platform>/<file>.
        string _Patch(string path)
        {
            string file = path.Substring(path.LastIndexOf('/') + 1);
            switch (file)
            {
                case "usf_versions.abr":
                    return JsonConvert.SerializeObject(Bundles.ToDictionary(b => b.Name,
                        b => new { version = 1, category = b.Category, size = b.Size }));
                case "usf_contents.abr":
                    return JsonConvert.SerializeObject(Bundles.ToDictionary(b => b.Name, b => b.Files));
                case "usf_dependencies.abr":
                    return JsonConvert.SerializeObject(Bundles.GroupBy(b => b.Category).ToDictionary(g => g.Key, g => g.Select(b => b.Name)));
            }
            foreach (var bundle in Bundles)
            {
                if (path.EndsWith(("/" + bundle.Category + "/" + bundle.Name + ".usf").ToLowerInvariant(), StringComparison.Ordinal))
                {
                    System.Threading.Interlocked.Increment(ref _patchDownloads);
                    return string.Join("\n", bundle.Files.Select(f => "Assets/Resources/Loads/" + bundle.Category + "/" + bundle.Name + "/" + f));
                }
            }
            // The control files with no rows (scriptables, shader names, links, scenes, model dependencies).
            return file.EndsWith(".abr", StringComparison.Ordinal) ? "{}" : string.Empty;
        }
    }
}
