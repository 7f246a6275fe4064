// Stand-in of namespaces that the game's scripts and SDKs only import: these SDK/game namespaces are only imported by src, and SQLite4Unity3d (whose types come from sqlite-net-pcl's namespace SQLite through the global using).
namespace Assets.Scripts.Constants { }
namespace Assets.Scripts.Earn { }
namespace Assets.Scripts.Items { }
namespace Assets.Scripts.Misc { }
namespace Assets.Scripts.Networking { }
namespace Assets.Scripts.Player { }
namespace Assets.Scripts.Shared { }
namespace KnowledgeDB { }
namespace PG.Extensions { }
namespace PlacingItem { }
namespace SQLite4Unity3d { }
