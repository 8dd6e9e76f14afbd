using System.Collections.Generic;
using LumenLiquid.Debug;
using LumenLiquid.InGame;
using LumenLiquid.Path;
using Microsoft.Xna.Framework.Graphics;

namespace LumenLiquid.Resources
{
    /// <summary>
    /// Caches loaded textures in named groups. The "global" group always exists and cannot be
    /// unloaded.
    /// </summary>
    public class Texturemanager
    {
        private Dictionary<string, List<STexture>> _textures = null;

        #region "Initialization"

        public Texturemanager()
        {
            DebugHandler.Log("Starting texturemanager...", DebugHandler.EDebugLevel.Code);
            // The "global" group is created here so that GetGlobalTexture can index it without a
            // key check.
            _textures = new Dictionary<string, List<STexture>> { { "global", new List<STexture>() } };
        }

        #endregion

        #region "Functions"

        /// <summary>
        /// Gets a texture from the global folder.
        /// </summary>
        /// <param name="id">The texture id.</param>
        /// <returns></returns>
        public Texture GetGlobalTexture(string id)
        {
            DebugHandler.Log("Getting global texture with id \"" + id + "\"", DebugHandler.EDebugLevel.Info);
            // STexture is a struct, so a miss makes Find return a default value whose Id is null.
            // The check below relies on that.
            var sTexture = _textures["global"].Find(m => Equals(m.Id, id));
            var isNew = sTexture.Id == null;
            if (isNew)
            {
                // Loads through the content pipeline, relative to the content root, for example
                // "Textures\\grass".
                sTexture.Texture = Main.Instance.Content.Load<Texture>(Content.Textures + id);
                sTexture.Id = id;
            }

            // A null texture is never added to the group, so a later call for the same id tries
            // the load again.
            if (sTexture.Texture == null)
            {
                DebugHandler.Log("Texture with id \"" + id + "\" was not found.", DebugHandler.EDebugLevel.Warning);
                return null;
            }

            // Only newly loaded textures are added, which keeps each id once per group.
            if (isNew)
                _textures["global"].Add(sTexture);
            return sTexture.Texture;
        }

        /// <summary>
        /// Gets a texture from the world folder.
        /// </summary>
        /// <param name="id">The texture id.</param>
        /// <returns></returns>
        public Texture GetWorldTexture(string id)
        {
            DebugHandler.Log("Getting world texture with id \"" + id + "\"", DebugHandler.EDebugLevel.Info);
            // Each world gets its own group, keyed by the world name. The list is created on the
            // first request for that world.
            if (!_textures.ContainsKey(MainGame.Instance.World))
                _textures.Add(MainGame.Instance.World, new List<STexture>());
            var sTexture = _textures[MainGame.Instance.World].Find(m => Equals(m.Id, id));
            var isNew = sTexture.Id == null;
            if (isNew)
            {
                // The path is built from the current world name, for example
                // "Worlds\\forest\\Textures\\bark".
                sTexture.Texture = Main.Instance.Content.Load<Texture>(Content.WorldFolder + MainGame.Instance.World + Content.MapTextures + id);
                sTexture.Id = id;
            }

            if (sTexture.Texture == null)
            {
                DebugHandler.Log("Texture with id \"" + id + "\" was not found in world \"" + MainGame.Instance.World + "\"", DebugHandler.EDebugLevel.Warning);
                return null;
            }

            if (isNew)
                _textures[MainGame.Instance.World].Add(sTexture);
            return sTexture.Texture;
        }

        /// <summary>
        /// Gets a texture from the specified group. Use this only if you are doing something special.
        /// </summary>
        /// <param name="id">The texture id.</param>
        /// <param name="group">The group to load this texture in.</param>
        /// <returns></returns>
        public Texture GetGroupTexture(string id, string group)
        {
            DebugHandler.Log("Getting texture with id \"" + id + "\"", DebugHandler.EDebugLevel.Info);
            // The group is created on first use. The asset is still loaded from the global
            // "Textures" folder, and only the cache key is per group.
            if (!_textures.ContainsKey(group))
                _textures.Add(group, new List<STexture>());
            var sTexture = _textures[group].Find(m => Equals(m.Id, id));
            var isNew = sTexture.Id == null;
            if (isNew)
            {
                sTexture.Texture = Main.Instance.Content.Load<Texture>(Content.Textures + id);
                sTexture.Id = id;
            }

            if (sTexture.Texture == null)
            {
                DebugHandler.Log("Texture with id \"" + id + "\" was not found.", DebugHandler.EDebugLevel.Warning);
                return null;
            }

            if (isNew)
                _textures[group].Add(sTexture);
            return sTexture.Texture;
        }

        /// <summary>
        /// Unload a group to prevent keeping it in the memory while it isn't needed.
        /// </summary>
        /// <param name="group">The group to unload.</param>
        public void UnloadGroup(string group)
        {
            // A null group or "global" is ignored, so the global cache persists for the manager's
            // lifetime.
            if (!Equals(group, "global") && group != null)
            {
                DebugHandler.Log("Unloading group \"" + group + "\"", DebugHandler.EDebugLevel.Info);
                // This only drops the cache references. Content that was loaded stays with the
                // content manager.
                _textures.Remove(group);
            }
        }
        #endregion
        #region "Structs"
        /// <summary>
        /// A cache entry. A default instance, with a null Id, marks a lookup miss.
        /// </summary>
        private struct STexture
        {
            #region "Properties"
            public string Id { get; set; }
            public Texture Texture { get; set; }
            #endregion
            public STexture(string id = null)
                : this()
            {
                Id = id;
            }
        }
        #endregion
    }
}
