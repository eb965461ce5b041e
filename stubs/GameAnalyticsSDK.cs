// Stands in for the analytics SDK's namespace (only so `using GameAnalyticsSDK;` compiles; nothing in it is called).
namespace GameAnalyticsSDK { internal class Placeholder { } }
