/*
 * Builds the Level1 scene as blank objects that carry the components the scripts use, and
 * registers that builder under the scene's name so SceneManager.LoadScene can run it. Build wires
 * the cameras, the human form, the player, the GameManager and two enemies by hand, then lets Fill
 * create an object for each reference still empty. The order matters: fields set by hand before
 * Fill are left alone, and objects Fill creates can only be hidden or tagged after it runs.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;

/// <summary>
/// The scene Level1 as Unity would load it: blank placeholders with the components that the scripts use.
/// Objects that a field points to and that have no name of their own are named "owner.field".
/// </summary>
public static class Level1
{
    public static void Register()
    {
        // The indexer replaces any earlier entry instead of throwing, so each test constructor can
        // call Register again.
        SceneManager.buildScenes["Level1"] = Build;
    }

    static void Build()
    {
        GameObject mainCamera = Make("MainCamera", typeof(Camera));
        // Only the Camera component is switched off; the CameraX object itself stays active.
        Make("CameraX", typeof(Camera)).GetComponent<Camera>().enabled = false;
        GameObject human = Make("Human", typeof(HumanScript));
        // The human's colliders start enabled, while the hero's bone colliders below start
        // disabled.
        Collider("HumanHand", "HPunch", true);
        Collider("HumanFoot", "HKick", true);

        GameObject hero = Make("Player", typeof(PlayerScript), typeof(ScriptCheck), typeof(Animator), typeof(CharacterController), typeof(Rigidbody));
        PlayerScript player = hero.GetComponent<PlayerScript>();
        player.punch = Collider("Iron_Man:RightHand", "Punch", false);
        player.kick = Collider("Iron_Man:RightFoot", "Kick", false);
        // At (0, 1, 1), a ray along +z from here meets Enemy1's sphere (centre z 4, radius 0.5) at
        // distance 2.5 and Enemy2's at 18.5.
        player.rayCaster = Make("Player.rayCaster");
        player.rayCaster.transform.position = new Vector3(0, 1, 1);
        player.mainCam = mainCamera;

        GameManager manager = Make("GameManager", typeof(GameManager), typeof(ChartboostAd)).GetComponent<GameManager>();
        manager.time = 120;
        manager.playerScript = player;
        manager.anim = hero.GetComponent<Animator>();
        manager.humanHulk = human;
        manager.post = new PostProcessingProfile();
        Fill(manager);
        // This must follow Fill, because these fields are still null before it and every object
        // Make creates starts active.
        foreach (GameObject hidden in new[] { manager.youWin, manager.youLose, manager.flyUp, manager.flyDown }) hidden.SetActive(false);

        // The player shares the manager's objects, so these assignments come before Fill(player),
        // which skips fields that are already set.
        player.rageSlider = manager.rageSlider;
        player.youLose = manager.youLose;
        player.Controls = manager.Controls;
        player.punchButton = manager.Punch;
        player.kickButton = manager.Kick;
        player.flyingButton = manager.flyButton;
        Fill(player);
        foreach (GameObject spinner in new[] { player.spinner, player.spinner2, player.spinner3 }) Prefab(spinner, "Spinner");
        player.EffectPanel.SetActive(false);
        // PlayerScript must have public GameObject fields Effect1 through Effect15, because each
        // is read by its name.
        for (int i = 1; i <= 15; i++) ((GameObject)typeof(PlayerScript).GetField("Effect" + i).GetValue(player)).SetActive(false);

        Enemy("Enemy1", 4, player, human, mainCamera);
        Enemy("Enemy2", 20, player, human, mainCamera);
    }

    static void Enemy(string name, float distance, PlayerScript player, GameObject human, GameObject mainCamera)
    {
        GameObject body = Make(name, typeof(EnemyScript), typeof(Animator), typeof(Rigidbody), typeof(bl_MiniMapItem), typeof(SphereCollider));
        body.tag = "Target";
        body.transform.position = new Vector3(0, 1, distance);
        EnemyScript enemy = body.GetComponent<EnemyScript>();
        enemy.character = player.gameObject;
        enemy.target = player.transform;
        enemy.player = player;
        enemy.humanCharacter = human;
        enemy.human = human.GetComponent<HumanScript>();
        enemy.MainCam = mainCamera;
        // Rigidbody.AddForce applies one 0.02 s step at mass 1, so a force of 500 gives a speed of
        // 10, the bullet speed the gun test expects.
        enemy.shootSpeed = 500;
        // The object is named the way Fill would name it, but it is set before Fill so that it
        // gets its tag and a disabled collider.
        enemy.Punch = Collider(name + ".Punch", "EPunch", false);
        Fill(enemy);
        // Surrender only exists after Fill has created it.
        enemy.Surrender.tag = "Surrender";
        enemy.Camerax.SetActive(false);
        Prefab(enemy.bullet, "Bullet");
        enemy.bulletShooter.transform.position = body.transform.position;
        // A 180° turn about y maps forward (0, 0, 1) to (0, 0, -1), so the shooter faces the
        // player at the origin.
        enemy.bulletShooter.transform.rotation = Quaternion.Euler(0, 180, 0);
    }

    static GameObject Make(string name, params System.Type[] components)
    {
        GameObject made = new GameObject(name);
        // The constructor has already added the Transform, so the listed components follow it in
        // order.
        foreach (System.Type component in components) made.AddComponent(component);
        return made;
    }

    static GameObject Collider(string name, string tag, bool enabled)
    {
        GameObject made = Make(name, typeof(SphereCollider));
        made.tag = tag;
        // GetComponent<Collider> finds the SphereCollider, because SphereCollider derives from
        // Collider.
        made.GetComponent<Collider>().enabled = enabled;
        return made;
    }

    static void Prefab(GameObject prefab, string tag)
    {
        prefab.tag = tag;
        prefab.AddComponent<Rigidbody>();
    }

    /// <summary>
    /// Points each empty reference field of an engine type at the owner's own component of that type where
    /// it has one, else at a new object "owner.field", as a scene holds one object for each reference.
    /// </summary>
    static void Fill(MonoBehaviour owner)
    {
        foreach (var field in owner.GetType().GetFields())
        {
            System.Type type = field.FieldType;
            // Fields that are already set and fields of other types, such as numbers or strings,
            // are skipped.
            if (field.GetValue(owner) != null || !(type == typeof(GameObject) || type.IsSubclassOf(typeof(Component)))) continue;
            string name = owner.gameObject.name + "." + field.Name;
            // A GameObject field always gets a new object. A Component field first takes the
            // owner's own component of that type, and only when there is none gets a new object
            // carrying one.
            field.SetValue(owner, type == typeof(GameObject) ? Make(name) : owner.gameObject.GetComponent(type) ?? Make(name, type).GetComponent(type));
        }
    }
}
