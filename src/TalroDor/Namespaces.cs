// Named in using directives only (CollisionHelper, ButtonLaunchChallenge); they hold no types.
namespace TalroDor.Countdown { }
namespace TalroDor.Utils { }
