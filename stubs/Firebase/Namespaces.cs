// Stand-in for the Firebase namespaces the game only imports (Firebase, Auth, Database, Firestore): one empty
// placeholder type each, so the using directives resolve.
namespace Firebase { internal static class Placeholder { } }
namespace Firebase.Auth { internal static class Placeholder { } }
namespace Firebase.Database { internal static class Placeholder { } }
namespace Firebase.Firestore { internal static class Placeholder { } }
