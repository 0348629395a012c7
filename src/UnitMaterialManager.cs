/*
 * Builds unit and horse models from asset bundles, gives each model a tinted material shared
 * through a cache, and runs timed colour and alpha animations on materials. CreateUnitModel loads
 * and spawns both models synchronously. SetUnitMaterial and SetHorseMaterial then look up a
 * material for each colour and key, or copy the first renderer's material, load its texture,
 * switch it to the custom diffuse shader and register it. Fade requests become MaterialAnimation
 * tasks in taskList, which Update advances by the frame delta and drops once they complete. The
 * lazily created singleton fills shaderCache once, and every shader switch reads from it; Destroy
 * releases cached materials, tasks and queued orders.
 */
using System;
using System.Collections.Generic;
using Sisters;

public class UnitMaterialManager
{

  /// <summary>
  /// Chooses the texture variant: None uses the plain "tex" texture, and other values append the
  /// suffix from ColorTypeName. Its int value is also the outer key of both material caches.
  /// </summary>
  public enum ColorType
  {
    None = 0,
    Blue,
    Red,
    Green,
    Yellow,
  }

  /// <summary>
  /// Each member's int value indexes shaderCache, so members must stay contiguous from zero.
  /// </summary>
  public enum UsedShader
  {
    CustomDiffuse = 0,
    CustomAlphaDiffuse,
    CustomSilhouette_PD,
  }

  /// <summary>
  /// Max marks the end of the list, and GetTextureName rejects it.
  /// </summary>
  private enum MaterialType
  {
    Unit = 0,
    Horse,
    Max,
  }

  /// <summary>
  /// A renderer fade request held back in animationOrder; Update starts at most one of these per
  /// call.
  /// </summary>
  private class AnimationOrder
  {
    public readonly MaterialAnimation.AnimationType Type;
    public readonly UnityEngine.Renderer[] Renderers;
    public readonly float Duration;
    public readonly Action Callback;

    public AnimationOrder( MaterialAnimation.AnimationType type, UnityEngine.Renderer[] renderers, float duration, Action callback )
    {
      Type = type;
      Renderers = renderers;
      Duration = duration;
      Callback = callback;
    }
  }

  /// <summary>
  /// Moves one material's colour from a start colour to an end colour over a fixed time and calls
  /// the callback once when it finishes.
  /// </summary>
  private class MaterialAnimation
  {
    public enum AnimationType
    {
      FadeIn=0,
      FadeOut,
      ColorChange,
    }
		
    /// <summary>
    /// A fade takes its target from the material's current colour, with alpha 1 for FadeIn and 0
    /// for FadeOut; any other type keeps the current colour.
    /// </summary>
    public MaterialAnimation( UnityEngine.Material material, AnimationType type, float time, Action callback=null ) : this( material, type, GetTargetColor( type, material.color ), time, callback )
    {
    }

    public MaterialAnimation( UnityEngine.Material material, UnityEngine.Color targetColor, float time, Action callback=null ) : this( material, AnimationType.ColorChange, targetColor, time, callback )
    {
    }

    private MaterialAnimation( UnityEngine.Material material, AnimationType type, UnityEngine.Color targetColor, float time, Action callback=null )
    {
      targetMaterial = material;
      this.type = type;
      destTime = time;
      UnityEngine.Color color = material.color;
      // The start alpha is forced to 0 for FadeIn and to 1 for anything else, so a ColorChange
      // also starts opaque.
      startColor = new UnityEngine.Color( color.r, color.g, color.b, ( type == AnimationType.FadeIn ) ? 0 : 1 );
      endColor = targetColor;
      // The material snaps to the start colour here, before the first Update.
      targetMaterial.color = startColor;
      completeCallback = callback;
      IsComplete = false;
    }

    public bool IsComplete
    {
      get;
      private set;
    }

    /// <summary>
    /// Elapsed time accumulates across calls; once IsComplete is set, further calls return early,
    /// so the callback fires only once.
    /// </summary>
    public void Update( float delta )
    {
      if ( IsComplete )
      {
        return;
      }
			
      time += delta;
			
      switch ( type )
      {
      case AnimationType.FadeIn:
      case AnimationType.FadeOut:
      {
        UpdateAlpha();
      }
        break;

      case AnimationType.ColorChange:
      {
        UpdateColor();
      }
        break;
      }
    }

    private static UnityEngine.Color GetTargetColor( AnimationType type, UnityEngine.Color baseColor )
    {
      switch ( type )
      {
      case AnimationType.FadeIn:
      case AnimationType.FadeOut:
      {
        return new UnityEngine.Color( baseColor.r, baseColor.g, baseColor.b, ( type == AnimationType.FadeIn ) ? 1 : 0 );
      }
      }
			
      return baseColor;
    }

    private void UpdateAlpha()
    {
      UnityEngine.Color color = startColor;
      // Mathf.Lerp clamps the fraction to 0..1, so once time reaches destTime the alpha equals
      // endColor.a and the task completes. Example: destTime 0.5 with 0.2 s frames gives fractions
      // 0.4, 0.8, then 1.2 clamped to 1, so it completes on the third update.
      color.a = UnityEngine.Mathf.Lerp( startColor.a, endColor.a, time / destTime );
      targetMaterial.color = color;
      if ( color.a == endColor.a )
      {
        CompleteAnimation();
      }
    }

    private void UpdateColor()
    {
      // Color.Lerp also clamps its fraction, so the colour lands on endColor once time reaches
      // destTime.
      targetMaterial.color = UnityEngine.Color.Lerp( startColor, endColor, time / destTime );
      if ( targetMaterial.color == endColor )
      {
        CompleteAnimation();
      }
    }

    private void CompleteAnimation()
    {
      IsComplete = true;
      if ( completeCallback != null )
      {
        completeCallback();
      }
    }

    private readonly UnityEngine.Material targetMaterial;
    private readonly AnimationType type;
    private readonly float destTime;
    private readonly UnityEngine.Color startColor;
    private readonly UnityEngine.Color endColor;
    private readonly Action completeCallback;
    /// <summary>
    /// Seconds accumulated by Update; destTime divides it to get the lerp fraction.
    /// </summary>
    private float time;
  }

  /// <summary>
  /// Horse is null when DMUtility gives no model name for the type, or when its bundle is not
  /// reserved after the load attempt.
  /// </summary>
  public struct CreateResult
  {
    public CreateResult( UnityEngine.GameObject unit, UnityEngine.GameObject horse )
    {
      Unit = unit;
      Horse = horse;
    }

    public UnityEngine.GameObject Unit;
    public UnityEngine.GameObject Horse;
  }

  /// <summary>
  /// Unit materials, keyed by ColorType value and then by the model path passed to CreateUnitModel.
  /// </summary>
  private readonly Dictionary<int, Dictionary< string, UnityEngine.Material > > unitMaterialCache;
  /// <summary>
  /// Horse materials, keyed by ColorType value and then by HorseTextureType value.
  /// </summary>
  private readonly Dictionary<int, Dictionary< int, UnityEngine.Material> > horseMaterialCache;

  /// <summary>
  /// Indexed by UsedShader value and filled once in the constructor.
  /// </summary>
  private readonly UnityEngine.Shader[] shaderCache;
  private static UnitMaterialManager instance = null;
  /// <summary>
  /// Running animations; Update walks this list backwards and removes finished tasks.
  /// </summary>
  private IList<MaterialAnimation> taskList = new List<MaterialAnimation>();
  private Queue<AnimationOrder> animationOrder = new Queue<AnimationOrder>();

  #region Public Function

  private UnitMaterialManager()
  {
    unitMaterialCache = new Dictionary<int, Dictionary<string, UnityEngine.Material>>();
    horseMaterialCache = new Dictionary<int, Dictionary<int, UnityEngine.Material>>();
    // Shader.Find runs once for each UsedShader member; a shader it cannot find leaves a null
    // slot.
    Array values = Enum.GetValues( typeof( UsedShader ) );
    shaderCache = new UnityEngine.Shader[ values.Length ];
    foreach ( var key in values )
    {
      shaderCache[ ( int )key ] = UnityEngine.Shader.Find( GetShaderName( ( UsedShader )key ) );
    }
  }

  /// <summary>
  /// Created on first access, which includes the static shader helpers going through ChangeShader.
  /// </summary>
  public static UnitMaterialManager Instance
  {
    get
    {
      if ( instance == null )
      {
        instance = new UnitMaterialManager();
      }
      return instance;
    }
  }

  public void Initialize()
  {
  }

  /// <summary>
  /// The unit model is spawned, given the cached or newly built material for (colorType, path), and
  /// scaled; the horse goes through the same steps keyed by horseTextureType. A synchronous load
  /// request is added only when ReserveIfContains reports false and ResourceManager knows the
  /// path's .unity3d file.
  /// </summary>
  public CreateResult CreateUnitModel( string path, string texPath, HorseModelType horseModelType, HorseTextureType horseTextureType, UnityEngine.GameObject rootModel, ColorType colorType = ColorType.None, float scale = 1.0f )
  {
    // ユニットの生成

    string unitBundleName = Utility.ConvAssetBundleName( path, "unit", true );
    if ( !ResourceManager.ReserveIfContains( unitBundleName, null ) && ResourceManager.Contains( path + ".unity3d" ) )
    {
      ResourceManager.AddLoadRequest( unitBundleName, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange );
    }
    // Unlike the horse, the unit spawn does not depend on a second ReserveIfContains check.
    UnityEngine.GameObject unitModel = ResourceManager.Spawn( unitBundleName, rootModel != null ? rootModel.transform : null, Daughters.CategoryEnum.Default, true );
    SetUnitMaterial( unitModel, colorType, path, texPath );
    SetModelScale( unitModel, scale );

    // 馬車の生成
    UnityEngine.GameObject horseModel = CreateHorseModel( horseModelType, rootModel );
    SetHorseMaterial( horseModel, horseTextureType, colorType );
    SetModelScale( horseModel, scale );
    return new CreateResult( unitModel, horseModel );
  }

  /// <summary>
  /// Returns null when either the colour or the key has no entry yet.
  /// </summary>
  public UnityEngine.Material GetUnitMaterial( ColorType colorType, string key )
  {
    UnityEngine.Material material = null;
    Dictionary< string, UnityEngine.Material> dict = null;
    int colorTypeKey = ( int )colorType;
    if ( !unitMaterialCache.TryGetValue( colorTypeKey, out dict ) )
    {
      return material;
    }
    dict.TryGetValue( key, out material );
    return material;
  }

  public UnityEngine.Material GetHorseMaterial( ColorType colorType, HorseTextureType horseTextureType )
  {
    UnityEngine.Material material = null;
    Dictionary< int, UnityEngine.Material> dict = null;
    int colorTypeKey = ( int )colorType;
    if ( !horseMaterialCache.TryGetValue( colorTypeKey, out dict ) )
    {
      return material;
    }
    int key = ( int )horseTextureType;
    dict.TryGetValue( key, out material );
    return material;
  }

  /// <summary>
  /// The first material registered for a (colour, key) pair wins: a later call gets the cached
  /// material back, and the material it passed stays unregistered.
  /// </summary>
  public UnityEngine.Material RegisterUnitMaterial( ColorType colorType, string key, UnityEngine.Material mat )
  {
    Dictionary< string, UnityEngine.Material > dict = null;
    int colorTypeKey = ( int )colorType;
    if ( !unitMaterialCache.TryGetValue( colorTypeKey, out dict ) )
    {
      dict = new Dictionary<string, UnityEngine.Material>();
      unitMaterialCache.Add( colorTypeKey, dict );
    }
    UnityEngine.Material cached;
    if ( !dict.TryGetValue( key, out cached ) )
    {
      dict.Add( key, mat );
    }
    else
    {
      mat = cached;
    }
    return mat;
  }

  /// <summary>
  /// Follows the same first-wins rule as RegisterUnitMaterial, keyed by HorseTextureType.
  /// </summary>
  public UnityEngine.Material RegisterHorseMaterial( ColorType colorType, HorseTextureType horseTextureType, UnityEngine.Material mat )
  {
    Dictionary< int, UnityEngine.Material > dict = null;
    int colorTypeKey = ( int )colorType;
    if ( !horseMaterialCache.TryGetValue( colorTypeKey, out dict ) )
    {
      dict = new Dictionary<int, UnityEngine.Material>();
      horseMaterialCache.Add( colorTypeKey, dict );
    }
    int textureTypeKey = ( int )horseTextureType;
    UnityEngine.Material cached;
    if ( !dict.TryGetValue( textureTypeKey, out cached ) )
    {
      dict.Add( textureTypeKey, mat );
    }
    else
    {
      mat = cached;
    }
    return mat;
  }

  public static void ChangeCustomDiffuseShader( UnityEngine.Material material )
  {
    ChangeShader( material, UsedShader.CustomDiffuse  );
  }

  public static void ChangeAlphaDiffuseShader( UnityEngine.Material material )
  {
    ChangeShader( material, UsedShader.CustomAlphaDiffuse  );
  }

  public static void ChangeSilhouetteShader( UnityEngine.Material material )
  {
    ChangeShader( material, UsedShader.CustomSilhouette_PD );
  }
  #endregion

  /// <summary>
  /// At most one queued order starts per call, and it starts before the running tasks are advanced.
  /// </summary>
  public void Update()
  {
    if ( animationOrder.Count > 0 )
    {
      AnimationOrder order = animationOrder.Dequeue();
      if ( order.Type == MaterialAnimation.AnimationType.FadeIn )
      {
        StartFadeIn( order.Renderers, order.Duration, order.Callback );
      }
      else
      {
        StartFadeOut( order.Renderers, order.Duration, order.Callback );
      }
    }
    // アニメーション処理
    int taskCount = taskList.Count;
    if ( taskCount == 0 )
    {
      // タスクが一件もない
      return;
    }
    float delta = UnityEngine.Time.deltaTime;
    // Iterating from the end lets RemoveAt drop finished tasks without skipping the next one.
    // Tasks that callbacks add during the loop land beyond i and first run on the next frame.
    for ( int i=taskCount-1 ; i>-1 ; i-- )
    {
      MaterialAnimation task = taskList[ i ];
      task.Update( delta );
      if ( task.IsComplete )
      {
        taskList.RemoveAt( i );
      }
    }
  }

  public void Destroy()
  {
    foreach (Dictionary<string, UnityEngine.Material> itemDict in unitMaterialCache.Values)
    {
      foreach (UnityEngine.Material mat in itemDict.Values)
      {
        if ( mat == null )
        {
          continue;
        }
        // The texture reference is cleared before each material is destroyed, so the destroyed
        // material no longer holds the texture.
        mat.mainTexture = null;
        UnityEngine.Object.Destroy( mat );
      }
      itemDict.Clear();
    }

    foreach (Dictionary<int, UnityEngine.Material> itemDict in horseMaterialCache.Values)
    {
      foreach (UnityEngine.Material mat in itemDict.Values)
      {
        if ( mat == null )
        {
          continue;
        }
        mat.mainTexture = null;
        UnityEngine.Object.Destroy( mat );
      }
      itemDict.Clear();
    }

    unitMaterialCache.Clear();
    taskList.Clear();
    animationOrder.Clear();
    // アセットバンドルを使用しないリソースが読み込んだままになるのでここで開放
    UnityEngine.Resources.UnloadUnusedAssets();
  }

  /// <summary>
  /// Fades the cached unit material for (colorType, key) after switching it to the alpha shader;
  /// every renderer sharing that material fades with it.
  /// </summary>
  public void StartFadeIn( ColorType colorType, string key, float time, Action callback = null )
  {
    AddAnimation( MaterialAnimation.AnimationType.FadeIn, GetUnitMaterial( colorType, key ), time, callback, true );
  }

  /// <summary>
  /// Each renderer gets its own alpha-shader material instead of changing the shared one.
  /// </summary>
  public void StartFadeIn( UnityEngine.Renderer[] renderers, float time, Action callback = null )
  {
    RegistFadeAnimation( false, renderers, time, callback );
  }

  public void StartFadeIn( UnityEngine.Material target, float time, Action callback = null )
  {
    AddAnimation( MaterialAnimation.AnimationType.FadeIn, target, time, callback, true );
  }

  public void StartFadeOut( ColorType colorType, string key, float time, Action callback = null )
  {
    AddAnimation( MaterialAnimation.AnimationType.FadeOut, GetUnitMaterial( colorType, key ), time, callback, true );
  }

  public void StartFadeOut( UnityEngine.Renderer[] renderers, float time, Action callback = null )
  {
    RegistFadeAnimation( true, renderers, time, callback );
  }

  public void StartFadeOut( UnityEngine.Material target, float time, Action callback = null )
  {
    AddAnimation( MaterialAnimation.AnimationType.FadeOut, target, time, callback, true );
  }

  /// <summary>
  /// Returns null when DMUtility has no model name for the type, or when the bundle is still not
  /// reserved after the load attempt.
  /// </summary>
  private UnityEngine.GameObject CreateHorseModel( HorseModelType horseModelType, UnityEngine.GameObject rootModel )
  {
    string resourceName = DMUtility.GetHorseModelName( horseModelType );
    if ( resourceName == null )
    {
      return null;
    }

    UnityEngine.GameObject horseModel = null;

    // 同期ロードでモデルのロードを行う
    string bundleName = Utility.ConvAssetBundleName( resourceName, "horse", true );
    if ( !ResourceManager.ReserveIfContains( bundleName, null ) && ResourceManager.Contains( resourceName + ".unity3d" ) )
    {
      ResourceManager.AddLoadRequest( bundleName, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange );
    }
    if ( ResourceManager.ReserveIfContains( bundleName, null ) )
    {
      horseModel = ResourceManager.Spawn( bundleName, rootModel != null ? rootModel.transform : null, Daughters.CategoryEnum.Default, true );
    }

    return horseModel;
  }

  private void RegistFadeAnimation( bool isFadeOut, UnityEngine.Renderer[] renderers, float time, Action callback )
  {
    MaterialAnimation.AnimationType type = isFadeOut ? MaterialAnimation.AnimationType.FadeOut : MaterialAnimation.AnimationType.FadeIn;
    // While orders are already waiting, this request joins the end of the queue; otherwise every
    // renderer is switched to a fresh material right away.
    if ( animationOrder.Count > 0 )
    {
      animationOrder.Enqueue( new AnimationOrder( type, renderers, time, callback ) );
      return;
    }
    for ( int i=0, rLength=renderers.Length; i<rLength ; i++ )
    {
      UnityEngine.Renderer r = renderers[ i ];
      UnityEngine.Material target = r.material;
      // The new alpha-diffuse material copies only the main texture with its offset and scale; no
      // other property of the original material is carried over.
      UnityEngine.Material mat = new UnityEngine.Material( shaderCache[ ( int )UsedShader.CustomAlphaDiffuse ] );

      // テクスチャをコピー
      mat.mainTexture = target.mainTexture;
      mat.mainTextureOffset = target.mainTextureOffset;
      mat.mainTextureScale = target.mainTextureScale;

      // マテリアルを差し替える
      r.material = mat;
      // Shadows are turned off while a renderer fades out and turned on for a fade in.
      r.castShadows = !isFadeOut;

      // 特殊なコールバック処理
      Action doCall = delegate
      {
        if ( callback != null )
        {
          callback();
        }

        // テクスチャの参照を外しておかないとUnloadUnusedAssetsするまで、テクスチャがUnloadされない
        mat.mainTexture = null;
      };

      // The material already uses the alpha shader, so AddAnimation is told not to switch it.
      AddAnimation( type, r.material, time, doCall, false );
    }
  }

  /// <summary>
  /// Maps each UsedShader value to the shader name that the constructor looks up.
  /// </summary>
  private string GetShaderName( UsedShader type )
  {
    switch ( type )
    {
    case UsedShader.CustomDiffuse:
      return "Custom/Diffuse";
    case UsedShader.CustomAlphaDiffuse:
      return "Custom/AlphaDiffuse";
    case UsedShader.CustomSilhouette_PD:
      return "Custom/Silhouette_PD";
    }
    return null;
  }

  /// <summary>
  /// Example: Red with Unit gives "tex-r", Red with Horse gives "horse-tex-r", and None gives "tex"
  /// for both.
  /// </summary>
  private string GetTextureName( ColorType colorType, MaterialType materialType )
  {
    if ( materialType == MaterialType.Max )
    {
      throw new UnityEngine.UnityException( "invalid MaterialType !!" );
    }

    if ( colorType == ColorType.None )
    {
      return "tex";
    }

    string format = materialType == MaterialType.Unit ? "tex-{0}" : "horse-tex-{0}";
    return string.Format( format, colorType.ColorTypeName() );
  }

  private bool SetUnitMaterial( UnityEngine.GameObject model, ColorType colorType, string path, string texPath )
  {
    if ( model == null )
    {
      return false;
    }

    UnityEngine.Renderer[] renderers = model.GetComponentsInChildren<UnityEngine.Renderer>();
    if ( renderers == null )
    {
      return false;
    }

    // The cache key is the model path, not texPath, so a later model with the same path and colour
    // reuses this material whatever texPath it passes.
    UnityEngine.Material mat = GetUnitMaterial( colorType, path );
    if ( mat == null )
    {
      // The new material starts as a copy of the first renderer's material; when texPath is empty
      // it keeps that material's texture.
      mat = UnityEngine.Object.Instantiate( renderers[ 0 ].material );
      if ( !string.IsNullOrEmpty( texPath ) )
      {
        string texName = GetTextureName( colorType, MaterialType.Unit );
        string bundleName = Utility.ConvAssetBundleName( texPath, texName, true );

        if ( !ResourceManager.ReserveIfContains( bundleName, null ) && ResourceManager.Contains( texPath + ".unity3d" ) )
        {
          ResourceManager.AddLoadRequest<UnityEngine.Texture2D>( bundleName, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange );
        }
        if ( ResourceManager.ReserveIfContains( bundleName, null ) )
        {
          UnityEngine.Texture2D tex = ResourceManager.Get<UnityEngine.Texture2D>( bundleName, Daughters.CategoryEnum.Default );
          mat.mainTexture = tex;
        }

      }
      ChangeCustomDiffuseShader( mat );
      RegisterUnitMaterial( colorType, path, mat );
    }

    for ( int i = 0, rLength = renderers.Length; i < rLength; i++ )
    {
      // Through sharedMaterial, every renderer uses the cached object, so later changes to it,
      // such as a key-based fade, show on all of them.
      renderers[ i ].sharedMaterial = mat;
    }

    return true;
  }

  private bool SetHorseMaterial( UnityEngine.GameObject model, HorseTextureType horseTextureType, ColorType colorType )
  {
    if ( model == null )
    {
      return false;
    }

    UnityEngine.Renderer[] renderers = model.GetComponentsInChildren<UnityEngine.Renderer>();
    if ( renderers == null )
    {
      return false;
    }

    UnityEngine.Material mat = GetHorseMaterial( colorType, horseTextureType );
    if ( mat == null )
    {
      mat = UnityEngine.Object.Instantiate( renderers[ 0 ].material );

      string texName = GetTextureName( colorType, MaterialType.Horse );
      // The bundle name combines DMUtility's texture name for the type with the colour's horse
      // texture name, for example "horse-tex-b" for Blue.
      string bundleName = Utility.ConvAssetBundleName( DMUtility.GetHorseTextureName(horseTextureType), texName, true );


      if ( !ResourceManager.ReserveIfContains( bundleName, null ) && ResourceManager.Contains( DMUtility.GetHorseTextureName(horseTextureType) + ".unity3d" ) )
      {
        ResourceManager.AddLoadRequest<UnityEngine.Texture2D>( bundleName, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange  );
      }

      if ( ResourceManager.ReserveIfContains( bundleName, null ) )
      {
        mat.mainTexture = ResourceManager.Get<UnityEngine.Texture2D>( bundleName, Daughters.CategoryEnum.Default );
      }

      ChangeCustomDiffuseShader( mat );
      RegisterHorseMaterial( colorType, horseTextureType, mat );
    }

    for ( int i=0,rLength=renderers.Length ; i<rLength ; i++ )
    {
      renderers[ i ].sharedMaterial = mat;
    }

    return true;
  }

  /// <summary>
  /// Only fades switch the shader, and only when isChangeShader is set; ColorChange tasks never
  /// switch it.
  /// </summary>
  private void AddAnimation( MaterialAnimation.AnimationType type, UnityEngine.Material target, float time, Action callback=null, bool isChangeShader=true )
  {
    if ( isChangeShader )
    {
      switch ( type )
      {
      case MaterialAnimation.AnimationType.FadeIn:
      case MaterialAnimation.AnimationType.FadeOut:
      {
        ChangeAlphaDiffuseShader( target );
      }
        break;
      }
    }
    // The MaterialAnimation constructor sets the material to its start colour at once.
    taskList.Add( new MaterialAnimation( target, type, time, callback ));
  }

  /// <summary>
  /// Goes through Instance, so a static call creates the singleton if it does not exist yet.
  /// </summary>
  private static void ChangeShader( UnityEngine.Material material, UsedShader targetShader )
  {
    material.shader = Instance.shaderCache[ (int)targetShader ];
  }

  /// <summary>
  /// Applies a uniform scale only to a child named "scale"; a model without such a child keeps its
  /// size.
  /// </summary>
  private void SetModelScale( UnityEngine.GameObject model, float scale )
  {
    if( model != null && model.gameObject != null )
    {
      UnityEngine.Transform trs = model.transform.FindChild("scale");
      if(trs != null && trs.gameObject )
      {
        trs.localScale = new UnityEngine.Vector3( scale, scale, scale );
      }
    }
  }
}

public static class UnitMaterialManagerEnumExtension
{
  /// <summary>
  /// Gives the one-letter suffix used in texture names; None and any other value give string.Empty.
  /// </summary>
  public static string ColorTypeName( this UnitMaterialManager.ColorType type )
  {
    switch ( type )
    {
    case UnitMaterialManager.ColorType.Blue:
      return "b";
    case UnitMaterialManager.ColorType.Red:
      return "r";
    case UnitMaterialManager.ColorType.Green:
      return "g";
    case UnitMaterialManager.ColorType.Yellow:
      return "y";
    }
    return string.Empty;
  }
}
