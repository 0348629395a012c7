/*
 * A value type holding four resource amounts, with component-wise arithmetic, comparisons and a
 * purchase-cost curve. Values are built from raw numbers, from one resource type, or from a
 * PersonPossession, and GetData converts them back. Add and Set mutate in place, so calling them
 * on a copy, such as a value read from a property, leaves the original unchanged. BuyingCost maps
 * one amount to a cost by piecewise linear interpolation over six constant breakpoints, and
 * TotalBuyingCost sums that cost over the four resources.
 */
using System;
using Sisters;
using DataModelImplements;

namespace DataModel
{
/// <summary>
/// 資源量を示すVOクラス
/// </summary>
public struct ResourceSet
{
  private int	food;		// 食料
  private int	wood;		// 木材
  private int	stone;		// 石材
  private int	gold;		// 資金

  public ResourceSet(int food, int wood, int stone, int gold)
  {
    this.food	= food;
    this.wood	= wood;
    this.stone	= stone;
    this.gold	= gold;
  }
  
  /// <summary>
  /// Only the component matching type receives value; NONE or any other type gives all zeros.
  /// </summary>
  public ResourceSet(ResourceType type, int value)
  {
    food = type == ResourceType.FOOD ? value : 0;
    wood = type == ResourceType.WOOD ? value : 0;
    stone = type == ResourceType.STONE ? value : 0;
    gold = type == ResourceType.GOLD ? value : 0;
  }

  public ResourceSet(PersonPossession sister)
  {
    this.food	= sister.food;
    this.wood	= sister.wood;
    this.stone	= sister.stone;
    this.gold	  = sister.gold;
  }

  public int Food { get { return food; } }
  public int Wood { get { return wood; } }
  public int Stone { get { return stone; } }
  public int Gold { get { return gold; } }
  
  public static ResourceSet Empty { get { return new ResourceSet(0, 0, 0, 0); } }
  
  /// <summary>
  /// Components can go negative through subtraction or Add; this is true only when none is below
  /// zero.
  /// </summary>
  public bool valid()
  {
    return 0 <= Food && 0 <= Wood && 0 <= Stone && 0 <= Gold;
  }

  /// <summary>
  /// Negative components also count as empty, so (-5, 0, 0, 0) is empty but not valid.
  /// </summary>
  public bool empty()
  {
    return Food <= 0 && Wood <= 0 && Stone <= 0 && Gold <= 0;
  }

  public int sum()
  {
    return Food + Wood + Stone + Gold;
  }

  /// <summary>
  /// Each component is costed separately, so food 300 plus wood 300 costs BuyingCost(300) twice,
  /// not BuyingCost(600).
  /// </summary>
  public int TotalBuyingCost
  {
    get
    {
      int cost = BuyingCost(food);
      cost += BuyingCost(wood);
      cost += BuyingCost(stone);
      cost += BuyingCost (gold);
      return cost;
    }
  }

  // 引数で渡された数値から資源購入コストを計算する
  public static int BuyingCost(int x)
  {
    // SEGM values are amount breakpoints and BASE values the costs at them; every segment width,
    // such as segB minus segA, must be non-zero or the division throws.
    int segA = G.constant.RESOURCE_VALUE_SEGM_A;
    int segB = G.constant.RESOURCE_VALUE_SEGM_B;
    int segC = G.constant.RESOURCE_VALUE_SEGM_C;
    int segD = G.constant.RESOURCE_VALUE_SEGM_D;
    int segE = G.constant.RESOURCE_VALUE_SEGM_E;
    int segF = G.constant.RESOURCE_VALUE_SEGM_F;

    int baseA = G.constant.RESOURCE_VALUE_BASE_A;
    int baseB = G.constant.RESOURCE_VALUE_BASE_B;
    int baseC = G.constant.RESOURCE_VALUE_BASE_C;
    int baseD = G.constant.RESOURCE_VALUE_BASE_D;
    int baseE = G.constant.RESOURCE_VALUE_BASE_E;
    int baseF = G.constant.RESOURCE_VALUE_BASE_F;

    // Zero costs nothing, and any amount up to segA costs the flat baseA; negative amounts match
    // no branch and reach the ArgumentException.
    if (x == 0)       return 0;
    if (0 < x && x <= segA)
    {
      return baseA;
    }
    if (segA < x && x <= segB)
    {
      long cost;
      // Interpolates between (segA, baseA) and (segB, baseB), and the next line rounds half up
      // from the remainder; with segA 100, segB 200, baseA 10 and baseB 20, x 155 gives 10 +
      // 550/100 = 15 with remainder 50, and 50*2 is not below 100, so 16.
      cost = (baseA + (baseB-baseA) * (x-segA) / (segB-segA));
      cost += ((baseB-baseA) * (x-segA) % (segB-segA))*2 < (segB-segA) ? 0 : 1;
      return (int)cost;
    }
    if (segB < x && x <= segC)
    {
      long cost;
      cost = (baseB + (baseC-baseB) * (x-segB) / (segC-segB));
      cost += ((baseC-baseB) * (x-segB) % (segC-segB))*2 < (segC-segB) ? 0 : 1;
      return (int)cost;
    }
    if (segC < x && x <= segD)
    {
      long cost;
      cost = (baseC + (baseD-baseC) * (x-segC) / (segD-segC));
      cost += ((baseD-baseC) * (x-segC) % (segD-segC))*2 < (segD-segC) ? 0 : 1;
      return (int)cost;
    }
    if (segD < x && x <= segE)
    {
      long cost;
      cost = (baseD + (baseE-baseD) * (x-segD) / (segE-segD));
      cost += ((baseE-baseD) * (x-segD) % (segE-segD))*2 < (segE-segD) ? 0 : 1;
      return (int)cost;
    }
    // Beyond segE the line through (segE, baseE) and (segF, baseF) is extended without a cap, so
    // segF sets the slope rather than a limit; the long casts keep the product from overflowing
    // before the division.
    if (segE < x)
    {
      long cost;
      cost = (baseE + (long)(baseF-baseE) * (x-segE) / (segF-segE));
      cost += ((long)(baseF-baseE) * (x-segE) % (segF-segE))*2 < (segF-segE) ? 0 : 1;
      return (int)cost;
    }

    throw new ArgumentException();
  }


  /// <summary>
  /// Element types that are not one of the four resources map to NONE, which throws in the overload
  /// below.
  /// </summary>
  public int GetComponentValue(Sisters.GameElementType type)
  {
    switch(type)
    {
      case Sisters.GameElementType.food:
        return GetComponentValue(ResourceType.FOOD);
      case Sisters.GameElementType.wood:
        return GetComponentValue(ResourceType.WOOD);
      case Sisters.GameElementType.stone:
        return GetComponentValue(ResourceType.STONE);
      case Sisters.GameElementType.gold:
        return GetComponentValue(ResourceType.GOLD);
      default:
        return GetComponentValue(ResourceType.NONE);
    }
  }

  public int GetComponentValue(ResourceType type)
  {
    switch(type)
    {
    case ResourceType.FOOD:
      return Food;
      
    case ResourceType.WOOD:
      return Wood;
      
    case ResourceType.STONE:
      return Stone;
      
    case ResourceType.GOLD:
      return Gold;
    default:      
      throw new NotImplementedException(string.Format("GetComponentValue not implemented for {0}", type));
    }
  }
  
  public Sisters.ResourceSet GetData()
  {
    return new Sisters.ResourceSet(food, wood, stone, gold);
  }
  
  /// <summary>
  /// Every component must cover the target's, and equal counts as enough.
  /// </summary>
  public bool IsEnough(ResourceSet targetResource)
  {
    return Food >= targetResource.food && Wood >= targetResource.Wood && Stone >= targetResource.Stone && Gold >= targetResource.Gold;
  }
  
  /// <summary>
  /// Taken per component, so the result can mix components from a and b.
  /// </summary>
  public static ResourceSet min(ResourceSet a, ResourceSet b)
  {
    return new ResourceSet(Math.Min(a.Food, b.Food),
                           Math.Min(a.Wood, b.Wood),
                           Math.Min(a.Stone, b.Stone),
                           Math.Min(a.Gold, b.Gold));
  }
  
  public static ResourceSet max(ResourceSet a, ResourceSet b)
  {
    return new ResourceSet(Math.Max(a.Food, b.Food),
                           Math.Max(a.Wood, b.Wood),
                           Math.Max(a.Stone, b.Stone),
                           Math.Max(a.Gold, b.Gold));    
  }

  /// <summary>
  /// Changes this value in place with no clamping, so components can become negative.
  /// </summary>
  public void Add(int food, int wood, int stone, int gold)
  {
    this.food += food;
    this.wood += wood;
    this.stone += stone;
    this.gold += gold;
  }

  public void Set(int food, int wood, int stone, int gold)
  {
    this.food = food;
    this.wood = wood;
    this.stone = stone;
    this.gold = gold;
  }

  // operator overrides
  public static ResourceSet operator+(ResourceSet a, ResourceSet b)
  {
    return new ResourceSet(a.Food + b.Food, a.Wood + b.Wood, a.Stone + b.Stone, a.Gold + b.Gold);
  }

  public static ResourceSet operator-(ResourceSet a, ResourceSet b)
  {
    return new ResourceSet(a.Food - b.Food, a.Wood - b.Wood, a.Stone - b.Stone, a.Gold - b.Gold);
  }

  public static ResourceSet operator*(ResourceSet a, int b)
  {
    return new ResourceSet(a.Food * b, a.Wood * b, a.Stone * b, a.Gold * b);
  }

  public static ResourceSet operator*(ResourceSet a, double b)
  {
    // Each product is truncated toward zero by the cast: 7 * 0.5 gives 3, and -7 * 0.5 gives -3.
    return new ResourceSet( (int)(a.Food * b), (int)(a.Wood * b), (int)(a.Stone * b), (int)(a.Gold * b));
  }

  // holds Min(a.Food / b.Food, a.Wood / b.Wood, a.Stone / b.Stone, a.Gold / b.Gold)
  public static int operator/(ResourceSet a, ResourceSet b)
  {
    // Components where b is zero are skipped, and if every component of b is zero the result stays
    // Int32.MaxValue; a=(100,50,0,0) and b=(20,20,0,0) give min(5, 2) = 2.
    int ret = System.Int32.MaxValue;
    ret = Math.Min(ret, (b.Food != 0) ? a.Food / b.Food : System.Int32.MaxValue);
    ret = Math.Min(ret, (b.Wood != 0) ? a.Wood / b.Wood : System.Int32.MaxValue);
    ret = Math.Min(ret, (b.Stone != 0) ? a.Stone / b.Stone : System.Int32.MaxValue);
    ret = Math.Min(ret, (b.Gold != 0) ? a.Gold / b.Gold : System.Int32.MaxValue);
    return ret;
  }

}
}
