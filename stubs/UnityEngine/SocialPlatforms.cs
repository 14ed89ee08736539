// Stand-in for Unity's engine (UnityEngine.SocialPlatforms): empty; a script imports the namespace and uses nothing from it.
namespace UnityEngine.SocialPlatforms { }
