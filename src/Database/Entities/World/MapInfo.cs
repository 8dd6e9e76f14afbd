/*
 * Data holder pairing an integer Id with a Mesh name string.
 */
namespace LumenLiquid.Database.Entities.World
{
    class MapInfo
    {
        public virtual int Id { get; set; }
        public virtual string Mesh { get; set; }
    }
}
