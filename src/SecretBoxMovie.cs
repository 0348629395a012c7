/*
 * Drives the secret box reveal animation. SetUp puts the gained hero and sub hero textures on
 * named mesh renderers, swaps certain meshes and particle materials for ones from ResourceManager,
 * and reassigns atlases and sprite names on the gained and star prefabs. It also registers both
 * prefabs for spawning and starts a rarity-dependent sound. Playback state lives on the
 * CompAndGacha component of the same object. A primary button release or the back key advances
 * that state when taps are allowed. During Play it skips animators and pending spawns; at Finish
 * it stops the sound, opens the hero detail result and destroys spawned objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Daughters;
using Sisters;

public class SecretBoxMovie : UISceneNode
{
    /// <summary>
    /// The main hero renderer must match this name exactly, while a sub hero matches when this
    /// prefix appears anywhere in its name.
    /// </summary>
    private const string MainHeroName = "hero_gacha_main";
    private const string SubHeroNamePrefix = "hero_gacha_sub_";

    private CompAndGacha base_;
    private DataModel.SecretBoxResult secretBoxResult;

    /// <summary>
    /// Maps sprite object names in the gained prefab to sprite names in the effect atlas.
    /// </summary>
    private Dictionary<string, string> gainedSprite = new Dictionary<string, string>
                                                      {
                                                          { "bg-btl-base", "bg-btl-base002" },
                                                          { "ef-ptcl001", "ef-ptcl001" },
                                                          { "ef-rainbow001", "ef-rainbow001" },
                                                      };

    /// <summary>
    /// Maps star prefab sprite object names to an atlas path at index 0 and a sprite name at index
    /// 1.
    /// </summary>
    private Dictionary<string, List<string>> startSprite = new Dictionary<string, List<string>>
                                                      {
                                                          { "rainbow001", new List<string>{"Prefabs/Atlas/ui-EffectAtlas", "ef-rainbow001"}},
                                                          { "ef-ptcl001", new List<string>{"Prefabs/Atlas/ui-EffectAtlas", "ef-ptcl001"}},
                                                          { "ui-star001", new List<string>{"Prefabs/Atlas/ui-SecretBoxAtlas","ui-star001"}},
                                                          { "ui-star002", new List<string>{"Prefabs/Atlas/ui-SecretBoxAtlas","ui-star002"}},
                                                      };

    /// <summary>
    /// Object names of the mesh filters whose mesh is replaced with the square tube mesh.
    /// </summary>
    private List<string> secretboxSRMeshFilters = new List<string>(){"LoadLightAll","LightSquareTube01","LightSquareTube02"};

    public override string Name { get { return "Gacha"; } }
 
    public override UISceneAttributes Attributes { get { return UISceneAttributes.Animation; } }

    protected override void Awake()
    {
        base.Awake();

        Attributes = UISceneAttributes.Animation;
    }

    public void SetUp(DataModel.SecretBoxResult secretBoxResult, Texture2D gainHeroTex, IList<Texture2D> subs, GameObject gainedPrefab = null, GameObject starPrefab = null)
    {
        this.secretBoxResult = secretBoxResult;
        
        // CompAndGacha must be on this object; its unit and materialUnits are filled from the
        // renderers found below.
        base_ = GetComponent<CompAndGacha>();

        // Only active children are searched here, unlike the mesh filter and particle searches,
        // which pass true to include inactive ones.
        var meshRenderers = GetComponentsInChildren<MeshRenderer>();
        for (int i = 0, iend = meshRenderers.Length; i < iend; i++)
        {
            if (meshRenderers[i].name == MainHeroName)
            {
                // If several renderers share the main name, the last one found is kept.
                base_.unit = meshRenderers[i];
            }

            if (meshRenderers[i].name.Contains(SubHeroNamePrefix))
            {
                // Sub renderers are appended in hierarchy order, and that order decides which
                // texture in subs each one receives.
                base_.materialUnits.Add(meshRenderers[i]);
            }
        }
        
        //change better mesh
        var meshFilters = GetComponentsInChildren<MeshFilter>(true);
        var p = ResourceManager.Get<MeshFilter>("Effects.unity3d|Effects/Town/town041/SquareTube", CategoryEnum.SecretBox);
        // The mesh is read once and assigned to every matching filter.
        var mesh = p.mesh;
        for (int i = 0, iend = meshFilters.Length; i < iend; i++)
        {
            if (secretboxSRMeshFilters.Contains(meshFilters[i].name))
            {
                meshFilters[i].mesh = mesh;              
            }
        }
            
        var particleSystems = GetComponentsInChildren<ParticleSystem>(true);
        var smokeMaterial =  ResourceManager.Get<Material>("Movies/Effects/Materials/eff_smoke_01", CategoryEnum.SecretBox);
        var circleMaterial =  ResourceManager.Get<Material>("Movies/Effects/Materials/eff_Circle_01", CategoryEnum.SecretBox);

        for (int i = 0, iend = particleSystems.Length; i < iend; i++)
        {
            // Both smoke systems get one material and the floor circle gets another; all other
            // particle systems keep their own.
            if (particleSystems[i].name == "Smoke" || particleSystems[i].name == "Smoke_BG")
            {
                particleSystems[i].renderer.material = smokeMaterial;
                continue;
            }

            if (particleSystems[i].name == "Circle_floor")
            {
                particleSystems[i].renderer.material = circleMaterial;
                continue;
            }
        }

        // Requires a renderer named MainHeroName to have been found above.
        base_.unit.material.mainTexture = gainHeroTex;
        for (int i = 0; i < base_.materialUnits.Count; ++i)
        {
            // Sub renderers beyond the supplied textures keep their current texture: with 4
            // renderers and 2 textures, only the first two change.
            if (i < subs.Count)
            {
                base_.materialUnits[i].material.mainTexture = subs[i];
            }
        }

        UISprite[] sprites = gainedPrefab.GetComponentsInChildren<UISprite>(true);
        // Every sprite in the gained prefab moves to the effect atlas, but only those whose object
        // name is in gainedSprite are renamed.
        UIAtlas atlas = Resources.Load<UIAtlas>("Prefabs/Atlas/ui-EffectAtlas");
        for (int i = 0, iend = sprites.Length; i < iend; i++)
        {
            sprites[i].atlas = atlas;
            if (gainedSprite.ContainsKey(sprites[i].name))
            {
                sprites[i].spriteName = gainedSprite[sprites[i].name];
            }
        }

        sprites = starPrefab.GetComponentsInChildren<UISprite>(true);
        for (int i = 0, iend = sprites.Length; i < iend; i++)
        {
            if (startSprite.ContainsKey(sprites[i].name))
            {
                sprites[i].atlas = Resources.Load<UIAtlas>(startSprite[sprites[i].name][0]);
                sprites[i].spriteName = startSprite[sprites[i].name][1];
            }
        }

        base_.AddResourceSpawnInfo(gainedPrefab, 6);
        base_.AddResourceSpawnInfo(starPrefab, 6);

        // Thresholds are checked from the highest down, so a hero gets the highest tier it
        // reaches. The same ladder later picks the stop and skip sounds.
        if (secretBoxResult.GainHero.Rarity >= Model.Instance.D.Constant.SECRET_BOX_RARITY_SUPER_RARE)        
        {
            SoundManager.Instance.PlaySE("Play_SE_GACHA_RARE_SR", gameObject);
        }
        else if (secretBoxResult.GainHero.Rarity >= Model.Instance.D.Constant.SECRET_BOX_RARITY_RARE_PLUS)
        {
            SoundManager.Instance.PlaySE("Play_SE_GACHA_RARE_Rplus", gameObject);
        }
        else if (secretBoxResult.GainHero.Rarity >= Model.Instance.D.Constant.SECRET_BOX_RARITY_RARE)
        {
            SoundManager.Instance.PlaySE("Play_SE_GACHA_RARE", gameObject);
        }
        else
        {
            SoundManager.Instance.PlaySE("Play_SE_GACHA_NORMAL", gameObject);
        }
    }

    private void Update()
    {
        // Acts on release of the primary mouse button, and only while CanTapScreen allows taps.
        if (CanTapScreen() && Input.GetMouseButtonUp(0))
        {
            OnTapScreen();
        }
    }

    private bool CanTapScreen()
    {
        if (secretBoxResult == null || secretBoxResult.GainHero == null)
        {
            return false;
        }

        // While an entry transition exists, taps wait until it reaches state B.
        if (InTransition != null && InTransition.Status != TransitionState.B)
        {
            return false;
        }

        // Exit is set by the Finish tap, so later taps and back key presses are ignored.
        if (base_.Status == CompAndGacha.MovieStatus.Exit)
        {
            return false;
        }

        return true;
    }

    private void OnTapScreen()
    {
        switch (base_.Status)
        {
            // Setting Exit first blocks any further taps before the result screen opens.
            case CompAndGacha.MovieStatus.Finish:
                base_.Status = CompAndGacha.MovieStatus.Exit;

                if (secretBoxResult.GainHero.Rarity >= Model.Instance.D.Constant.SECRET_BOX_RARITY_SUPER_RARE)
                {
                    SoundManager.Instance.PlaySE("Stop_SE_GACHA_RARE_SR", gameObject);
                }
                else if (secretBoxResult.GainHero.Rarity >= Model.Instance.D.Constant.SECRET_BOX_RARITY_RARE_PLUS)
                {
                    SoundManager.Instance.PlaySE("Stop_SE_GACHA_RARE_Rplus", gameObject);
                }
                else if (secretBoxResult.GainHero.Rarity >= Model.Instance.D.Constant.SECRET_BOX_RARITY_RARE)
                {
                    SoundManager.Instance.PlaySE("Stop_SE_GACHA_RARE", gameObject);
                }
                else
                {
                    SoundManager.Instance.PlaySE("Stop_SE_GACHA_NORMAL", gameObject);
                }

                HeroDetailScreen.ShowSecretBoxResult(secretBoxResult);
                GetComponent<CompAndGacha>().DestroySpawned();
                break;
            // A tap during Play sets Skip. A further tap matches no case and does nothing until
            // the status becomes Finish.
            case CompAndGacha.MovieStatus.Play:
                base_.Status = CompAndGacha.MovieStatus.Skip;

                if (secretBoxResult.GainHero.Rarity >= Model.Instance.D.Constant.SECRET_BOX_RARITY_SUPER_RARE)
                {
                    SoundManager.Instance.PlaySE("Play_SE_GACHA_SKIP_SR", gameObject);
                }
                else if (secretBoxResult.GainHero.Rarity >= Model.Instance.D.Constant.SECRET_BOX_RARITY_RARE_PLUS)
                {
                    SoundManager.Instance.PlaySE("Play_SE_GACHA_SKIP_Rplus", gameObject);
                }
                else if (secretBoxResult.GainHero.Rarity >= Model.Instance.D.Constant.SECRET_BOX_RARITY_RARE)
                {
                    SoundManager.Instance.PlaySE("Play_SE_GACHA_SKIP_R", gameObject);
                }
                else
                {
                    SoundManager.Instance.PlaySE("Play_SE_GACHA_SKIP_N", gameObject);
                }

                // Only active animators are collected, because no includeInactive flag is passed.
                var animators = GetComponentsInChildren<Animator>();
                foreach (var anim in animators)
                {
                    if (anim != null)
                    {
                        SkipCurrentAnimator(anim);
                    }
                }

                base_.SkipSpawn();
                break;
        }
    }

    private void SkipCurrentAnimator(Animator anim)
    {
        // Playing the current state of layer 0 at normalized time 1 jumps the animator to the
        // end of that clip.
        var stateInfo = anim.GetCurrentAnimatorStateInfo(0);
        anim.Play(stateInfo.nameHash, 0, 1f);
    }

    public override void OnBackKey()
    {
        // The back key acts like a screen tap under the same conditions.
        if (CanTapScreen())
        {
            OnTapScreen();
        }
    }
}
