/*
 * Each test builds a few objects by hand, adds one game component, feeds it values through Set or
 * its public methods, and then runs simulated time with Engine.Frame or Engine.Run before checking
 * labels, colours, image alpha or animator flags. Near, from the statically imported Round,
 * compares values with a tolerance, and no network host is started here.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Round;

/// <summary>Jobs that need only the engine stand-in: score, colour try, fading, heads-up, animation, materials, ammo label.</summary>
public class EngineTests : Scene
{
    [Fact]
    public void ScoreLabelShowsRunningTotal()
    {
        TMP_Text label = Arena.Label("Score", "0");
        ScoreCalculator score = label.gameObject.AddComponent<ScoreCalculator>().Set("scoreText", label);
        score.UpdateScore(11);
        score.UpdateScore(100);
        // The label shows the running sum, 11 + 100 = 111, not the latest amount.
        Assert.Equal("111", label.text);
    }

    [Fact]
    public void ColorTryColoursFromHsvAndSpaceMovesHueWrapping()
    {
        var go = new GameObject("ColorTry");
        Renderer mesh = Arena.Child(go, "Mesh").AddComponent<MeshRenderer>();
        go.AddComponent<ColorTry>().hue = 0.8f;
        Engine.Frame();
        Near(new Color(0.4f, 0, 0.5f), mesh.material.color);
        Input.PressKey(KeyCode.Space);
        // The key is read during this frame; the hue ends at 0.237, below its start of 0.8, so the
        // step carried it past 1 and it wrapped round.
        Engine.Frame();
        Near(0.237f, go.GetComponent<ColorTry>().hue);
        Near(new Color(0.289f, 0.5f, 0), mesh.material.color);
    }

    [Fact]
    public void FadeInFromBlackAfterAFifthOfASecondThenFadeOut()
    {
        var go = new GameObject("Fade");
        RawImage image = go.AddComponent<RawImage>();
        image.color = new Color(0, 0, 0, 1);
        UI_Fade fade = go.AddComponent<UI_Fade>().Set("fadeimage", image);
        // At 0.18 s the image is still fully black, because the fade has not begun before a fifth
        // of a second.
        Engine.Run(0.18f);
        Assert.Equal(1f, image.color.a);
        // By 0.28 s the alpha has only begun to fall, to between 0.9 and 0.99; after 2 s more it
        // is at or below 0.
        Engine.Run(0.1f);
        Assert.InRange(image.color.a, 0.9f, 0.99f);
        Engine.Run(2f);
        Assert.True(image.color.a <= 0);
        // FadeOut reverses the direction, and 2.5 s brings the alpha back to at least 1.
        fade.FadeOut();
        Engine.Run(2.5f);
        Assert.True(image.color.a >= 1);
    }

    [Fact]
    public void HeadsUpShowsTheTierForTheScoreAndResets()
    {
        TMP_Text score = Arena.Label("Score", "0");
        UI_HeadsUp headsUp = Arena.HeadsUp(score);
        // The pairs test both edges of the middle tier: 99 is below it, 100 and 2000 are both
        // inside it, and 2001 is above it.
        foreach (var (points, tier) in new[] { ("99", "You didn't even try, did you?"), ("100", "But don't worry, you can always try again!"),
            ("2000", "But don't worry, you can always try again!"), ("2001", "Wow, nice score. Perhaps you should go out more.") })
        {
            score.text = points;
            headsUp.SetHeadsUpText(false);
            Assert.Equal(("Game over", tier, "Retry"), (Label("Header"), Label("Text"), Label("PlayText")));
        }
        // Passing true switches from the game-over text to the arena introduction, while the
        // button label stays Retry.
        headsUp.SetHeadsUpText(true);
        Assert.Equal(("Arena", "Fight until the time runs out.", "Retry"), (Label("Header"), Label("Text"), Label("PlayText")));
    }

    [Fact]
    public void CharacterLimbsMoveMirroredRaiseHandsAndClearTheHit()
    {
        CharacterAnimator character = Arena.Character(new GameObject("Character"), out _);
        Animator Limb(string name) => ((GameObject)character.Get(name)).GetComponent<Animator>();
        character.ToggleIsMoving(true);
        character.RaiseHands(true);
        character.TakeHit();
        // After one ToggleIsMoving(true), both legs and the left arm are mirrored and the right
        // arm is not; every limb has the hit flag set.
        foreach (var (limb, mirror) in new[] { ("legL", true), ("legR", true), ("armL", true), ("armR", false) })
        {
            Assert.True(Limb(limb).GetBool("IsMoving"));
            Assert.Equal(mirror, Limb(limb).GetBool("Mirror"));
            Assert.True(Limb(limb).GetBool("ReceiveHit"));
        }
        Assert.True(Limb("armL").GetBool("RaiseHands") && Limb("armR").GetBool("RaiseHands"));
        Assert.False(Limb("legL").GetBool("RaiseHands"));
        // A second ToggleIsMoving(true) flips the legs' Mirror to false, while the left arm keeps
        // true.
        character.ToggleIsMoving(true);
        Assert.False(Limb("legL").GetBool("Mirror"));
        Assert.True(Limb("armL").GetBool("Mirror"));
        // ReceiveHit is still set at 0.18 s and is cleared on legL and armR by 0.22 s.
        Engine.Run(0.18f);
        Assert.True(Limb("legL").GetBool("ReceiveHit"));
        Engine.Run(0.04f);
        Assert.False(Limb("legL").GetBool("ReceiveHit") || Limb("armR").GetBool("ReceiveHit"));
    }

    [Fact]
    public void SurfaceMaterialAppliesColourAndPhysicMaterialAtStart()
    {
        var go = new GameObject("Platform");
        BoxCollider box = go.AddComponent<BoxCollider>();
        Renderer mesh = go.AddComponent<MeshRenderer>();
        var type = ScriptableObject.CreateInstance<SurfaceMaterialType>();
        type.materialColor = new Color(0.1f, 0.2f, 0.3f);
        type.physicMaterial = new PhysicMaterial();
        MaterialColorSwitcher switcher = go.AddComponent<MaterialColorSwitcher>().Set("SurfaceMaterialType", type);
        // One frame runs the component's start, which copies the asset's colour to the mesh and
        // its physic material to the collider.
        Engine.Frame();
        Near(type.materialColor, mesh.material.color);
        Assert.Same(type.physicMaterial, box.material);
        switcher.ToggleMaterialColor(new Color(1, 0, 0));
        Near(new Color(1, 0, 0), mesh.material.color);
    }

    [Fact]
    public void AmmoLabelGoesDownAndUp()
    {
        TMP_Text label = Arena.Label("Ammo", "3");
        AmmoCalculator ammo = label.gameObject.AddComponent<AmmoCalculator>().Set("counter", label);
        // From the label's 3, two reductions leave 1 and one addition makes 2.
        ammo.ReduceAmmoCount();
        ammo.ReduceAmmoCount();
        Assert.Equal("1", label.text);
        ammo.AddAmmoCount();
        Assert.Equal("2", label.text);
    }
}
