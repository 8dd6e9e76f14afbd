/*
 * FluentNHibernate mapping of Teleporter: the Id key, MapId, and the Position and Rotation
 * components.
 */
using FluentNHibernate.Mapping;
using LumenLiquid.Database.Entities.World;

namespace LumenLiquid.Database.Mappings
{
    /// <summary>
    /// Position and Rotation are Vector3 structs, each kept in three columns.
    /// </summary>
    internal class TeleporterMap : ClassMap<Teleporter>
    {
        public TeleporterMap()
        {
            Id(x => x.Id);
            Map(x => x.MapId);
            Component(x => x.Position, c =>
            {
                // Access.Field() reads and writes X, Y and Z as fields, which is how Vector3
                // exposes them. The explicit column names keep the two components from sharing one
                // set of columns.
                c.Map(v => v.X, "PositionX").Access.Field();
                c.Map(v => v.Y, "PositionY").Access.Field();
                c.Map(v => v.Z, "PositionZ").Access.Field();
            });
            Component(x => x.Rotation, c =>
            {
                c.Map(v => v.X, "RotationX").Access.Field();
                c.Map(v => v.Y, "RotationY").Access.Field();
                c.Map(v => v.Z, "RotationZ").Access.Field();
            });
        }
    }
}
