namespace VelvoMex
{

    /// <summary>
    /// Each folder segment ends in a backslash, so joining segments needs no separator. For
    /// example, ASSETS_VELVOMEX_EDITOR is @"Assets\VelvoMex\Editor\". Concatenation happens at
    /// compile time.
    /// </summary>
    public static class Paths
    {
        public const string ASSETS = @"Assets\";

        public const string RESOURCES = @"Resources\";
        public const string EDITOR = @"Editor\";
        public const string VELVOMEX = @"VelvoMex\";
        public const string PREFABS = @"Prefabs\";
        public const string DATABASE = @"Database\";

        public const string ASSETS_RESOURCES = ASSETS + RESOURCES;
        public const string ASSETS_VELVOMEX = ASSETS + VELVOMEX;
        public const string ASSETS_VELVOMEX_EDITOR = ASSETS + VELVOMEX + EDITOR;

        public const string VELVOMEX_EDITOR = VELVOMEX + EDITOR;
    }

    public static class FileExtensions
    {
        public const string ASSET = ".asset";
        public const string PNG = ".png";

    }
}

namespace VelvoMex.VR
{
	public static class VRDevices
	{
		public const string VIVE = "Vive";
		public const string OCULUS_RIFT = "Oculus Rift";
	}
}
