/*
 * Value pairing an id with a display name and up to two extra strings; strings a constructor
 * doesn't take stay null.
 */
namespace LumenLiquid.InGame {
    public struct SIdInfo {
        public int Id { get; private set; }
        public string Param1 { get; private set; }
        public string Param2 { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// Default id -1 is the "not found" marker World.Init checks for.
        /// </summary>
        public SIdInfo(int id = -1, string name = "") {
            Id = id;
            Name = name;
        }
        public SIdInfo(int id, string name, string param1) {
            Id = id;
            Param1 = param1;
            Name = name;
        }
        public SIdInfo(int id, string name, string param1, string param2) {
            Id = id;
            Param1 = param1;
            Name = name;
            Param2 = param2;
        }
    }
}
