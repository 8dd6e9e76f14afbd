/*
 * Data holder linking an Id and a MapId with an XNA Vector3 Position and Rotation.
 */
using Microsoft.Xna.Framework;

namespace LumenLiquid.Database.Entities.World
{
    class Teleporter
    {
        public virtual int Id { get; set; }
        public virtual int MapId { get; set; }
        public virtual Vector3 Position { get; set; }
        public virtual Vector3 Rotation { get; set; }
    }
}
