// The start: the player's character and the PlayerController that drives it, as the game scene holds them.
using UnityEngine;
using UnityEngine.AI;

public static partial class GameScene
{
    private static void BuildPlayer()
    {
        // The project's collision matrix: limbs touch no layer.
        for (int layer = 0; layer < 32; layer++) Physics.IgnoreLayerCollision(LimbLayer, layer);
        var player = new GameObject("Player");
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        player.AddComponent<CapsuleCollider>();
        player.AddComponent<NavMeshAgent>();
        var info = player.AddComponent<CharacterInfo>();
        info.TargetOptions = TargetableOptions.NonTargetable;
        player.AddComponent<ThirdPersonCharacter>();
        // The walk its AI takes to a car's door when the player gets in (Idle, the default, stands still).
        Set(player.AddComponent<ImprovedAICharacterControl>(), "m_TypeMove", TypeLinearMove.Walk);
        player.AddComponent<LifeControl>();
        player.AddComponent<VisualGetInCar>();
        player.AddComponent<Player>();
        // A trigger round both fists (held out past the body, see Limbs) on the body's layer, made
        // before them, so that the spawn clearing meets it first and refuses the point there too.
        var hands = new GameObject("HandsReach") { layer = PlayerBodyLayer }.AddComponent<BoxCollider>();
        hands.isTrigger = true;
        hands.center = new Vector3(0f, -0.3f, 0.85f);
        hands.size = new Vector3(0.7f, 0.3f, 0.3f);
        Humanoid(player);
        player.layer = PlayerBodyLayer;
        hands.transform.SetParent(player.transform.Find("Hips/Spine/Chest"), false);

        var controller = new GameObject("PlayerController").AddComponent<PlayerController>();
        Set(controller, "PlayerTarget", info);
    }

    // What a character model holds besides its root recipe: a humanoid rig (bones named as the
    // Animator looks them up) with hit limbs, the skinned mesh, the inventory (weapon and cloth
    // anchors), combat, IK, animator events, level and experience holders.
    private static void Humanoid(GameObject character)
    {
        Body(character);
        character.GetComponent<Animator>().runtimeAnimatorController = CharacterAnimations();
        Limbs(character);
        var spine = character.transform.Find("Hips/Spine").gameObject;
        var chest = character.transform.Find("Hips/Spine/Chest").gameObject;
        var left = chest.transform.Find("LeftHand").gameObject;
        var right = chest.transform.Find("RightHand").gameObject;
        // The bone a motorbike's seat takes the rider by.
        var getIn = character.GetComponent<VisualGetInCar>();
        if (getIn != null) getIn.Hips = character.transform.Find("Hips");
        character.AddComponent<CharacterInventory>();
        var combat = character.AddComponent<CharacterCombat>();
        Set(combat, "Chest", chest);
        Set(combat, "LeftHand", left);
        Set(combat, "RightHand", right);
        var ik = character.AddComponent<IKController>();
        Set(ik.AimIK, "Spine", spine);
        Set(ik.AimIK, "Chest", chest);
        character.AddComponent<AnimatorWrapper>();
        character.AddComponent<Character>();
        character.AddComponent<CharacterEffectReceiver>();
        Child(character, "Level").AddComponent<Level>();
        Child(character, "Experience").AddComponent<ExpThing>();
    }

    // The character's capsule stands on its root, at the feet.
    private static void Body(GameObject character)
    {
        var capsule = character.GetComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
    }

    // The character's animator controller. Its clips are missing art; the placeholder gives what
    // the game reads from them: the locomotion's root motion (Z forward, X sideways, 5 m/s at 1)
    // and the punch (on a layer of its own), entered when Action becomes 3, whose hit is a FistFight of the right hand
    // (power 0) at 0.4 of the clip; the falls and the getting up, which the scripts play by name,
    // each telling its end (OnAnimationEnd: 1 a fall, 2 the getting up).
    private static RuntimeAnimatorController CharacterAnimations()
    {
        var controller = new RuntimeAnimatorController { forwardParameter = "Z", sidewaysParameter = "X", metresPerSecond = 5f };
        controller.AddState("Punch", 2, "Action", 3, new AnimationEvent { functionName = "FistFight", intParameter = 0, time = 0.4f });
        foreach (var fall in new[] { CharacterFallState.Fall, CharacterFallState.FallBack, CharacterFallState.GetUp })
            controller.AddState(fall.ToString(), 0, null, 0, new AnimationEvent { functionName = "OnAnimationEnd",
                intParameter = (int)(fall == CharacterFallState.GetUp ? CharacterEventAnimator.GetUp : CharacterEventAnimator.FallState), time = 1f });
        return controller;
    }

    // The body's own collider sits on this layer, which bullets pass, so they strike the limbs.
    private const int BodyLayer = 9;

    // The player's body stands on this layer instead: one that bullets pass and all else meets as
    // the body's, and that the daily missions' spawn clearing (ProcessingObjectsOnMission) reads as
    // holding the point, so no monster comes where he stands and he isn't put away as a body is.
    private const int PlayerBodyLayer = 12;

    // The limbs' layer: they take hits (casts), but touch nothing, as the project's collision
    // matrix has it; the body's capsule is what vehicles and others collide with.
    private const int LimbLayer = 10;

    // The rig: bones named as the Animator looks them up, at body height (metres above the feet),
    // those that take hits with a limb; and the trigger an aim takes a living target through, on the
    // root with the body, as a shooter's line of fire takes its target by the root's colliders
    // (NPC_AI_FightShooting.CheckObstacles).
    private static void Limbs(GameObject character)
    {
        character.layer = BodyLayer;
        var hips = Limb(character, "Hips", TypeCharacterLimb.Lap, 0f, 1f);
        var spine = Limb(hips, "Spine", TypeCharacterLimb.Chest, 0f, 0.2f);
        var chest = Limb(spine, "Chest", TypeCharacterLimb.Chest, 0f, 0.25f);
        var neck = Child(chest, "Neck");
        neck.transform.localPosition = new Vector3(0f, 0.15f, 0f);
        Limb(neck, "Head", TypeCharacterLimb.Head, 0f, 0.15f);
        // The fists held out at the punch's reach, so that FistFight's 0.2 m sphere round them stays
        // clear of the body's capsule (radius 0.3) whichever way the character faces.
        Limb(chest, "LeftHand", TypeCharacterLimb.Hand, -0.2f, -0.3f, 0.85f);
        Limb(chest, "RightHand", TypeCharacterLimb.Hand, 0.2f, -0.3f, 0.85f);
        Limb(hips, "LeftFoot", TypeCharacterLimb.Foot, -0.15f, -0.9f);
        Limb(hips, "RightFoot", TypeCharacterLimb.Foot, 0.15f, -0.9f);
        Child(character, "Mesh").AddComponent<SkinnedMeshRenderer>();
        var aim = character.AddComponent<CapsuleCollider>();
        aim.center = new Vector3(0f, 0.9f, 0f);
        aim.height = 1.8f;
        aim.isTrigger = true;
    }

    private static GameObject Limb(GameObject parent, string bone, TypeCharacterLimb type, float x, float y, float z = 0f)
    {
        var go = Child(parent, bone);
        go.layer = LimbLayer;
        go.transform.localPosition = new Vector3(x, y, z);
        go.AddComponent<SphereCollider>().radius = 0.15f;
        go.AddComponent<CharacterLimb>().Limb = type;
        return go;
    }
}
