/*
 * Caches loaded XNA models in named lists: a "global" list created in the constructor, one list
 * per current world name, and one per caller-named group. Each getter searches its list by id and
 * loads through the shared content manager on a miss. UnloadGroup drops a whole list of cached
 * references, but never the global one.
 */
using LumenLiquid.Debug;
using LumenLiquid.InGame;
using LumenLiquid.Path;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace LumenLiquid.Resources
{
    public class Modelmanager
    {
        /// <summary>
        /// The key is the group name ("global", a world name or a caller's group). The value is
        /// searched linearly by id on each request.
        /// </summary>
        private Dictionary<string, List<SModel>> _models;

        public Modelmanager()
        {
            DebugHandler.Log("Starting modelmanager...", DebugHandler.EDebugLevel.Code);
            _models = new Dictionary<string, List<SModel>>();
            //global models list
            _models.Add("global", new List<SModel>());
        }

        /// <summary>
        /// Because this is a struct, List.Find returns a default SModel with a null Id when nothing
        /// matches, and the getters use that null Id to detect a miss.
        /// </summary>
        struct SModel
        {
            public string Id { get; set; }
            public Model Model { get; set; }

            public SModel(string id = null)
                : this()
            {
                Id = id;
            }
        }

        public Model GetGlobalModel(string id)
        {
            DebugHandler.Log("Getting global model with id \"" + id + "\"", DebugHandler.EDebugLevel.Info);

            //get global model
            SModel sModel = _models["global"].Find(delegate(SModel m) { return Equals(m.Id, id); });
            // Example: the first call with "tree" finds nothing, loads Models\tree and caches it;
            // a second call with "tree" matches the cached entry and skips the load.
            bool isNew = sModel.Id == null;

            if (isNew)
            {
                // load new
                sModel.Model = Main.Instance.Content.Load<Model>(Content.Models + id);
                sModel.Id = id;
            }

            // A null model is neither cached nor returned as a hit, so the next call with this id
            // tries the load again.
            if (sModel.Model == null)
            {
                DebugHandler.Log("Model with id \"" + id + "\" was not found.", DebugHandler.EDebugLevel.Warning);
                return null;
            }

            // sModel is a copy, so the changes above reach the cache only through this Add, which
            // runs after the null check.
            if (isNew)
                _models["global"].Add(sModel);
            return sModel.Model;
        }

        public Model GetWorldModel(string id)
        {
            DebugHandler.Log("Getting world model with id \"" + id + "\"", DebugHandler.EDebugLevel.Info);

            // The list is chosen by the world name read at call time, so the same id in two worlds
            // gives two separate cache entries.
            if (!_models.ContainsKey(MainGame.Instance.World))
                _models.Add(MainGame.Instance.World, new List<SModel>());

            //get the world list
            SModel sModel = _models[MainGame.Instance.World].Find(delegate(SModel m) { return Equals(m.Id, id); });
            bool isNew = sModel.Id == null;

            if (isNew)
            {
                // load new
                sModel.Model = Main.Instance.Content.Load<Model>(Content.WorldFolder + MainGame.Instance.World + Content.MapModels + id);
                sModel.Id = id;
            }

            if (sModel.Model == null)
            {
                DebugHandler.Log("Model with id \"" + id + "\" was not found in world \"" + MainGame.Instance.World + "\"", DebugHandler.EDebugLevel.Warning);
                return null;
            }

            if (isNew)
                _models[MainGame.Instance.World].Add(sModel);
            return sModel.Model;
        }

        public Model GetGroupModel(string id, string group)
        {
            DebugHandler.Log("Getting model with id \"" + id + "\"", DebugHandler.EDebugLevel.Info);

            if (!_models.ContainsKey(group))
                _models.Add(group, new List<SModel>());

            //get the group list
            SModel sModel = _models[group].Find(delegate(SModel m) { return Equals(m.Id, id); });
            bool isNew = sModel.Id == null;

            if (isNew)
            {
                // Group models load from the Models folder, whatever the group is named.
                sModel.Model = Main.Instance.Content.Load<Model>(Content.Models + id);
                sModel.Id = id;
            }

            if (sModel.Model == null)
            {
                DebugHandler.Log("Model with id \"" + id + "\" was not found.", DebugHandler.EDebugLevel.Warning);
                return null;
            }

            if (isNew)
                _models[group].Add(sModel);
            return sModel.Model;
        }

        public void UnloadGroup(string group)
        {
            // A null group is skipped because Dictionary.Remove throws on a null key. An unknown
            // group does nothing, since Remove just returns false.
            if (group != "global" && group != null)
            {
                DebugHandler.Log("Unloading group \"" + group + "\"", DebugHandler.EDebugLevel.Info);
                _models.Remove(group);
            }
        }
    }
}
