using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 유틸리티 함수 모음 클래스
/// </summary>
public static class Utility
{
	public enum RelativeTime
	{
		After = 0,
		Before = 1,
		Remaining = 2,
	}

	/// <summary>
	/// Color for RGB.
	/// </summary>
	/// <returns>The for RGB.</returns>
	/// <param name="r">The red component 0~255.</param>
	/// <param name="g">The green component 0~255.</param>
	/// <param name="b">The blue component 0~255.</param>
	public static Color ColorFromRGB(int r, int g, int b)
	{
		float rf = (float)(r / 255f);
		float gf = (float)(g / 255f);
		float bf = (float)(b / 255f);

		return new Color(rf, gf, bf);
	}

	/// <summary>
	/// Colors for RGBA
	/// </summary>
	/// <returns>The RGB.</returns>
	/// <param name="r">The red component 0~255.</param>
	/// <param name="g">The green component 0~255.</param>
	/// <param name="b">The blue component 0~255.</param>
	public static Color ColorFromRGBA(int r, int g, int b, int a)
	{
		float rf = (float)(r / 255.0f);
		float gf = (float)(g / 255.0f);
		float bf = (float)(b / 255.0f);
		float af = (float)(a / 255.0f);

		return new Color(rf, gf, bf, af);
	}

	/// <summary>
	/// Colors for RGBA
	/// </summary>
	/// <returns>The RGB.</returns>
	/// <param name="r">The red component 0~255.</param>
	/// <param name="g">The green component 0~255.</param>
	/// <param name="b">The blue component 0~255.</param>
	public static Color ColorFromRGBA(int r, int g, int b, float a)
	{
		float rf = (float)(r / 255.0f);
		float gf = (float)(g / 255.0f);
		float bf = (float)(b / 255.0f);

		return new Color(rf, gf, bf, a);
	}

	/// <summary>
	/// 트랜스폼에서 바로 아래와 상위 트랜스폼을 검색해서 특정 컴포넌트를 찾아온다.
	/// </summary>
	public static T FindComponentInRelative<T>(Transform root) where T : Component
	{
		// Breadth-first search over children and parents; the visited list stops the walk from
		// bouncing between a child and its parent forever.
		Queue<Transform> queue = new Queue<Transform>();
		Transform current = null;

		List<Transform> visited = new List<Transform>();	// visited
		IComparer<Transform> comparer = new TransformComparer();

		queue.Enqueue(root);
		while (queue.Count > 0)
		{
			current = queue.Dequeue();
			// BinarySearch needs the list sorted by the same comparer, so every Add is followed by
			// a Sort on hash code.
			if (visited.BinarySearch(current, comparer) < 0)
			{
				visited.Add(current);
				visited.Sort(comparer);
			}
			else
			{
				continue;
			}

			T type =  current.GetComponent<T>();
			if (type == null)
			{
				int count = current.childCount;
                for (int i = 0; i < count; ++i)
                    queue.Enqueue(current.GetChild(i));

                // Enqueueing the parent widens the search upward, so the whole hierarchy above and
                // beside the root can be reached.
                if (current.parent != null)
                    queue.Enqueue(current.parent);
            }
            else
            {
                return type;            
            }
        }
        // Returns null only after every reachable transform lacks T.
        return null;
    }

    /// <summary>
    /// 부모들 중 해당 컴포넌트 검색
    /// </summary>
    public static T FindInParents<T>(Transform root) where T : Component
    {
        // Checks the root itself first, then each ancestor up to the scene root.
        for (Transform currentRoot = root; currentRoot != null; currentRoot = currentRoot.parent)
        {
            var find = currentRoot.GetComponent<T>();
            if (find != null)
            {
                return find;
            }
        }

        return null;
    }

    /// <summary>
    /// 부모들 중 해당 트랜스폼 검색
    /// </summary>
    public static Transform FindInParentsByName(Transform root, string name)
    {
        for (Transform currentRoot = root; currentRoot != null; currentRoot = currentRoot.parent)
        {
            if (currentRoot.name == name)
            {
                return currentRoot;
            }
        }

        return null;
    }

    /// <summary>
    /// 해당 게임오브젝트의 자식들을 반환한다. 파라미터에 따라 비활성 된 오브젝트는 선택적으로 제외한다.
    /// </summary>
    public static List<Transform> GetChildren(Transform root, bool ConsiderInactive)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < root.childCount; ++i)
        {
            Transform child = root.GetChild(i);
            if (ConsiderInactive)
            {
                list.Add(child);
            }
            else 
            {
                if (child.gameObject.activeSelf == true)
                {
                    list.Add(child);
                }
            }
            
        }

        return list;
    }

    /// <summary>
    /// 해당 게임오브젝트의 자식 수를 반환한다. 파라미터에 따라 비활성 된 오브젝트는 선택적으로 제외한다.
    /// </summary>
    public static int GetChildrenCount(Transform root, bool ConsiderInactive)
    {
        int count = 0;
        for (int i = 0; i < root.childCount; ++i)
        {
            Transform child = root.GetChild(i);
            if (ConsiderInactive)
            {
                count++;
            }
            else 
            {
                if (child.gameObject.activeSelf == true)
                {
                    count++;
                }
            }
            
        }

        return count;
    }

    /// <summary>
    /// 리소스 경로를 인자로 받아서 생성한 게임 오브젝트를 리턴
    /// 생성하려는 객체의 프리팹은 반드시 리소스 폴더에서 로드되어야한다.
    /// </summary>
    public static GameObject Instantiate(string resourcesPath, Transform parent)
    {
        // If the resource path does not load, the null reaches Instantiate below.
        return Instantiate(Resources.Load(resourcesPath), parent);
    }

    /// <summary>
    /// 게임 오브젝트 생성
    /// </summary>
    public static GameObject Instantiate(UnityEngine.Object o, Transform parent)
    {
        // The cast yields null if the loaded object is not a GameObject, and the next line then
        // throws.
        GameObject go = UnityEngine.Object.Instantiate(o) as GameObject;
        Transform t = go.transform;

        // 기본값 셋팅해줌
        t.parent = parent;
        ResetTransform(t);

        return go;
    }

    /// <summary>
    /// 숫자를 로마숫자로 변환
    /// </summary>
    public static string IntToRoman(int value)
    {
        // Rows are ones, tens, hundreds and thousands; the thousands row only covers 1 to 3, so
        // values above 3999 go past the table.
        string[,] romanArray =
        {
            { string.Empty, "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX" }, 
            { string.Empty, "X", "XX", "XXX", "XL", "L", "LX", "LXX", "LXXX", "XC" }, 
            { string.Empty, "C", "CC", "CCC", "CD", "D", "DC", "DCC", "DCCC", "CM" }, 
            { string.Empty, "M", "MM", "MMM", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty }
        };

        char[] charArray = value.ToString().ToCharArray();

        // Reversing puts the ones digit at index 0, matching the row order; for 1994 the digits
        // become 4,9,9,1 and the result is "MCMXCIV".
        Array.Reverse(charArray);
        string roman = string.Empty;
        int index = charArray.GetLength(0);

        // Walks from the highest row down so the largest place is written first.
        while (index-- > 0)
        {
            roman += romanArray[index, System.Convert.ToInt32(charArray[index].ToString())];
        }

        return roman;
    }

    /// <summary>
    /// 모든 렌더러의 material Shader를 변경하는 함수
    /// 불필요한 렌더러는 판별 필터를 통해 인자로 받은 shader 타입으로 바꾸지 않는다.
    /// </summary>
    public static void ModifyRendererSettings(Renderer[] renderers, UnitMaterialManager.UsedShader shaderType, bool useShadow, Func<Renderer, bool> customValidation = null)
    {
        for (int i = 0; i < renderers.Length; ++i)
        {
            Renderer ren = renderers[i];
            // Shadow flags are set on every renderer, even those the filter skips below.
            ren.castShadows = useShadow;
            ren.receiveShadows = useShadow;

            if (customValidation != null && !customValidation(ren))
            {
                continue;
            }

            // Renderer.materials gives per-renderer material instances, so shader changes do not
            // touch the shared asset.
            foreach (Material material in ren.materials)
            {
                switch (shaderType)
                {
                    case UnitMaterialManager.UsedShader.CustomDiffuse:
                        UnitMaterialManager.ChangeCustomDiffuseShader(material);
                        break;

                    case UnitMaterialManager.UsedShader.CustomAlphaDiffuse:
                        UnitMaterialManager.ChangeAlphaDiffuseShader(material);
                        break;

                    case UnitMaterialManager.UsedShader.CustomSilhouette_PD:
                        UnitMaterialManager.ChangeSilhouetteShader(material);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// ordinal suffix
    /// </summary>
    public static string OrdinalSuffix(int value)
    {
        string suffix = "th";
        int tmp = value % 10;
        // Tens digit; 11, 12 and 13 keep "th" because their tens digit is 1. Example: 112 gives
        // tens 1 so "th", 122 gives "nd".
        int tmp2 = (int)Math.Floor((double)(value / 10)) % 10;

        if (tmp2 != 1)
        {
            switch (tmp)
            {
                case 1:
                    suffix = "st";
                    break;
                case 2:
                    suffix = "nd";
                    break;
                case 3:
                    suffix = "rd";
                    break;
            }
        }

        return suffix;
    }

    /// <summary>
    /// 랜덤 색상 생성
    /// </summary>
    public static Color RandomColor()
    {
        return new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1f);
    }

    /// <summary>
    /// 읽기 쉬운 bit/byte 형식의 문자열로 변형 ex) 660891361689 bits ->  615.5 Gbps
    /// </summary>
    public static string ReadableSuffixes(long sizeBytes, bool isByteSuffixe = false)
    {
        string[] bitSizeSuffixes = { "bps", "Kbps", "Mbps", "Gbps", "Tbps" };
        string[] byteSizeSuffixes = { "B", "KB", "MB", "GB", "TB" };
        if (sizeBytes < 0)
        {
            // Negative sizes recurse on the absolute value and add a minus sign.
            return "-" + Utility.ReadableSuffixes(-sizeBytes, isByteSuffixe);
        }

        if (sizeBytes == 0)
        {
            // Zero returns the bit suffix even when byte suffixes were asked for.
            return "0.0 bps";
        }

        // Number of 1024 steps; 660891361689 gives 3, and dividing by 2^30 gives 615.5 with suffix
        // index 3.
        int digitGroups = (int)(Math.Log(sizeBytes, 1024));
        decimal size = ((decimal)sizeBytes / (1L << (digitGroups * 10)));

        return string.Format("{0:n1} {1}", size, (isByteSuffixe ? byteSizeSuffixes[digitGroups] : bitSizeSuffixes[digitGroups]));
    }

    /// <summary>
    /// byte 크기를 사람이 보기 좋은 포멧으로 변환 ex) 1024 bytes -> 1 MB
    /// </summary>
    public static string ReadableFreeSpaceSize(long sizeBytes)
    {
        string[] byteSizeSuffixes = { "B", "KB", "MB", "GB", "TB" };

        // Each step of 1024 moves one suffix; values below 1 MB are reported as "1 MB" further
        // down.
        int digitGroups = (int)(Math.Log(sizeBytes, 1024));
        decimal size = ((decimal)sizeBytes / (1L << (digitGroups * 10)));

        string format = "{0} {1}";

        if (digitGroups < 2)
        {
            size = 1;
            digitGroups = 2;
        }
        else if (digitGroups == 2)
        {
            // Megabyte values round up to the next multiple of ten, so 123.4 MB shows as "130 MB".
            size = Mathf.CeilToInt(Mathf.Ceil((float)size) / 10) * 10;
        }
        else
        {
            format = "{0:n1} {1}";
        }

        return string.Format(format, size, byteSizeSuffixes[digitGroups]);
    }

    /// <summary>
    /// 남은 시간 계산 ex) 700 seconds -> 11 minutes
    /// </summary>
    public static string ReadableTimeSpan(TimeSpan value)
    {
        // Seconds are dropped, and a span under one minute gives an empty string.
        string result = string.Empty;

        // 해당 날수가 남아있을시 표시
        if (value.Days > 0)
        {
            result += string.Format("{0} days ", value.Days);
        }

        // 해당 시간이 남아있을시 표시
        if (value.Hours > 0)
        {
            result += string.Format("{0} hours ", value.Hours);
        }

        // 해당 분이 남아있을시 표시
        if (value.Minutes > 0)
        {
            result += string.Format("{0} minutes", value.Minutes);
        }

        return result;
    }

    /// <summary>
    /// 트랜스폼 리셋(포지션, 각도, 스케일)
    /// </summary>
    public static void ResetTransform(Transform target)
    {
        target.localPosition = Vector3.zero;
        target.localRotation = Quaternion.identity;
        target.localScale = Vector3.one;
    }

    /// <summary>
    /// 하위 오브젝트 모두 변경해야될 레이어
    /// </summary>
    /// <param name="go"></param>
    /// <param name="layerNumber"></param>
    public static void SetLayerRecursively(GameObject go, int layerNumber)
    {
        Transform[] trans = go.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < trans.Length; ++i)
        {
            Transform tra = trans[i];
            // Objects already on the path-collision or building-move layers keep their layer so
            // those checks still find them.
            if (tra.gameObject.layer != LayerConst.PathCollision && tra.gameObject.layer != LayerConst.BuildingMove)
            {
                tra.gameObject.layer = layerNumber;
            }
        }
    }

    /// <summary>
    /// localPosition의 x값의 대한 오름차순 정렬하는 함수
    /// </summary>
    public static int SortByLocalPositionX(Transform a, Transform b)
    {
        if (a.localPosition.x < b.localPosition.x)
        {
            return -1;
        }
        else if (a.localPosition.x > b.localPosition.x)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// localPosition의 y값의 대한 오름차순 정렬하는 함수
    /// </summary>
    public static int SortByLocalPositionY(Transform a, Transform b)
    {
        if (a.localPosition.y < b.localPosition.y)
        {
            return -1;
        }
        else if (a.localPosition.y > b.localPosition.y)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// 어셋번들 이름과 키값을 결합하여 다운로드와 로드가 정상적으로 가능한 형태의 이름으로 변환
    /// </summary>
    public static string ConvAssetBundleName(string assetBundleName, string keyName, bool isAssetBundleExtention = true)
    {
		// 경로에 이미 | 이 붙은 상황이면 추가 연산을 하지 않고 반환해버린다
		if (assetBundleName.Contains("|"))
			return assetBundleName;
		
        string assetBundleExtention = (isAssetBundleExtention) ? ".unity3d" : string.Empty;
        // Combined form is bundle name, optional extension, separator, then key;
        // GetAssetBundleName cuts it back at the first separator.
        return new StringBuilder(assetBundleName).Append(assetBundleExtention).Append("|").Append(keyName).ToString();
    }

    /// <summary>
    /// 결합된 이름에서 어셋번들 이름만 분리하여 반환
    /// </summary>
    public static string GetAssetBundleName(string assetBundlePath)
    {
        int index = assetBundlePath.IndexOf("|");

        if (index < 0)
        {
            return assetBundlePath;
        }
        else
        {
            return assetBundlePath.Substring(0, index);
        }
    }

    /// <summary>
    /// 해당 스크린이 리스트 맨 첫번째에 있는지 판별
    /// </summary>
    public static bool IsCurrentScreen<T>() where T : UISceneNode
    {
        UISceneManager uiMgr = UISceneManager.Instance;
        if (uiMgr.Current == null)
        {
            return false;
        }

        // Exact type match; a subclass of T as the current screen does not count.
        return uiMgr.Current.GetType() == typeof(T);
    }

    /// <summary>
    /// xz평면상 구와 평행한 사각형의 충돌 판정
    /// </summary>
    public static bool CheckCollisionSquareToSphere(Vector3 spherePosition, float sphereRadius, Vector3 squarePosition, float squareSize)
    {
        float halfSize = squareSize * 0.5f;
        float left = squarePosition.x - halfSize;
        float top = squarePosition.z - halfSize;
        float right = squarePosition.x + halfSize;
        float bottom = squarePosition.z + halfSize;

        // 구를 x축 방향으로 확장 했을때 충돌
        bool isExpansionX = (spherePosition.x >= left && spherePosition.x <= right) && (spherePosition.z >= (top - sphereRadius) && spherePosition.z <= (bottom + sphereRadius));
        // 구를 z축 방향으로 확장 했을때 충돌
        bool isExpansionZ = (spherePosition.x >= (left - sphereRadius) && spherePosition.x <= (right + sphereRadius)) && (spherePosition.z >= top && spherePosition.z <= bottom);

        if (isExpansionX || isExpansionZ)
        {
            return true;
        }

        // 중앙 덩어리에 걸리지 않았으면 4개의 꼭지점에 대해서 거리 측정
        // 구랑 꼭지점이 충돌
        float r2 = sphereRadius * sphereRadius;

        float diffL = left - spherePosition.x;
        float diffR = right - spherePosition.x;
        float diffT = top - spherePosition.z;
        float diffB = bottom - spherePosition.z;

        diffL *= diffL;
        diffR *= diffR;
        diffT *= diffT;
        diffB *= diffB;

        bool lt = diffL + diffT <= r2;
        bool lb = diffL + diffB <= r2;
        bool rt = diffR + diffT <= r2;
        bool rb = diffR + diffB <= r2;

        if (lt || lb || rt || rb)
        {
            return true;
        }

        // 둘다 해당 안되면 충돌 아님!
        return false;
    }

    /// <summary>
    /// IComparable을 상속받은 클래스의 대한 크기 비교 함수
    /// </summary>
    public static bool MagnitudeComparison<T>(T x, T y, bool ascend = true) where T : IComparable
    {
        int compareValue = x.CompareTo(y);

        if (ascend)
        {
            // With ascend true the result is true when x is greater than y.
            return compareValue > 0;
        }
        else
        {
            return compareValue < 0;
        }
    }

    /// <summary>
    /// 페이지 번호 동적 생성
    /// </summary>
    public static string FormatPageIndex(int currentPage, int totalPage)
    {
        // Current page is zero-padded to the width of the total, so page 3 of 12 reads "- 03 / 12
        // -".
        int padCount = totalPage.ToString().Length;

        return string.Format("- {0} / {1} -", currentPage.ToString().PadLeft(padCount, '0'), totalPage);
    }

    /// <summary>
    /// easing function
    /// </summary>
    public static float GetEasingFuncCustomOut(float t, float b, float c, float d)
    {
        // t is turned into progress 0 to 1; at t equal to d the polynomial coefficients sum to 1,
        // so the result ends at b + c.
        float pt = t / d;
        t = pt;

        float ppt = pt * t;
        float pppt = ppt * t;
        float value = 3.795f * pppt * ppt + -13.9325f * ppt * ppt + 20.38f * pppt + -15.08999f * ppt + 5.8475f * t;

        return b + c * value;
    }

    /// <summary>
    /// easing function
    /// </summary>
    public static float GetEasingFuncCustomCircOut(float t, float b, float c, float d)
    {
        float pt = t / d;
        t = pt;

        float ppt = pt * t;
        float pppt = ppt * t;
        // Coefficients also sum to 1, so full duration reaches b + c.
        float value = -0.8525f * pppt * ppt + 1.1575f * ppt * ppt + 1.195f * pppt + -3.5f * ppt + 3f * t;

        return b + c * value;
    }

    /// <summary>
    /// rect안에 있는 특정 위치를 반환 ex)-(10, 300) -> (0, 300)
    /// </summary>
    public static Vector3 CalcNearRectPosition(Vector3 position, Vector3 rectCenter, float rectHalfSize)
    {
        Vector3 currentPosition = position;
        currentPosition.x = Mathf.Clamp(currentPosition.x, rectCenter.x - rectHalfSize, rectCenter.x + rectHalfSize);
        // Height is always taken from the rect centre, so the result lies on its plane.
        currentPosition.y = rectCenter.y;
        currentPosition.z = Mathf.Clamp(currentPosition.z, rectCenter.z - rectHalfSize, rectCenter.z + rectHalfSize);

        return currentPosition;
    }

    /// <summary>
    /// normalize
    /// </summary>
    public static Vector3 NormalizeVec3(Vector3 value, float distance)
    {
        // Divides by the caller's distance, not the vector's own length, so the result is unit
        // length only when they agree.
        float len = distance;
        if (len > 0.00001)
        {
            return value / len;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// 홈으로 이동
    /// </summary>
    public static void MoveTopHome()
    {
        // On the home root the stack is unwound; from any other root the whole scene is reloaded.
        if (UISceneManager.Instance.Root.Name == UIHomeScene.HomeName)
        {
            UISceneManager.Instance.RemoveUntilRoot(true, false);
        }
        else
        {
            Game.Instance.ChangeScene(SceneName.Home, true, null);
        }
    }
}

/// <summary>
/// 해쉬코드 기반 트랜스폼 정렬
/// </summary>
public class TransformComparer : IComparer<Transform>
{
	public int Compare(Transform left, Transform right)
	{
		// Hash codes can match for different transforms, which the visited check would then treat
		// as the same.
		return left.GetHashCode().CompareTo(right.GetHashCode());
	}
}
