/*
 * Base cell for a soldier list row. PrepUpperHalf fills the name, tech backlight, category icon,
 * age and civilisation icon from the soldier for classId, then shows the city's count of that
 * soldier. SetAtlas relies on thumbnailName, which PrepUpperHalf sets, so it must be called after
 * PrepUpperHalf.
 */
using UnityEngine;
using Sisters;

public class SoldierListItemBase : JITContentCell
{
    protected GameObject parent;
    public UILabel num;
    public UILabel nameLabel;
    public UISprite thumbnailSprite;
    public UISprite backlightSprite;
    public UISprite soldierTypeSprite;
    public UISprite civiSprite;
    public UILabel ageLabel;

    /// <summary>
    /// Must be set by a derived class before PrepUpperHalf or UpdateNum runs.
    /// </summary>
    protected int classId;

    public string thumbnailName { get; set; }

    public override int Index { get; set; }

    protected void PrepUpperHalf()
    {
        var d = Model.Instance.D;

        DataModel.ISoldier soldier = d.DeckService.GetSoldier(this.classId);
        DataModel.ITechnology technology = soldier.Technology;

        thumbnailName = soldier.Graphic2d;

        if (null != nameLabel)
        {
            nameLabel.text = soldier.Name;
        }

        if (null != backlightSprite)
        {
            // Uses the technology level, or 1 with no technology; for example, level 3 gives
            // "bg-tech-thumb-light-lv3".
            backlightSprite.spriteName = string.Format("bg-tech-thumb-light-lv{0}", (null != technology) ? technology.Level : 1);
        }

        if (null != soldierTypeSprite)
        {
            soldierTypeSprite.spriteName = soldier.SoldierCategory.ToSpriteIconName(true);
        }

        // Unlike the other optional widgets, ageLabel has no null check, so it must be assigned.
        this.ageLabel.gameObject.SetActive(true);
        var age = (null != technology) ? technology.Age : 1;
        this.ageLabel.text = DMUtility.GetDicMappedString("COMMON_AGE") + " " + DMUtility.AgeToRomanNum(age);

        if (null != civiSprite)
        {
            this.civiSprite.gameObject.SetActive(false);

            if (null != technology)
            {
                var civis = new System.Collections.Generic.List<int>();
                civis.AddRange(technology.BelongsToCivilizations);

                var battleType = DataModelImplements.DeckService.BattleSoldierCategory[soldier.SoldierType];
                var isGeneral = (int)battleType != (int)soldier.SoldierType;

                // The civilisation icon appears only when the technology belongs to exactly one
                // civilisation and the soldier's type differs from its mapped battle category.
                if (civis.Count == 1 && isGeneral)
                {
                    this.civiSprite.gameObject.SetActive(true);
                    this.civiSprite.spriteName = DMUtility.CivilizationToIconName(civis[0]);
                }
            }
        }

        this.UpdateNum();
    }

    public void UpdateNum()
    {
        if (null != this.num)
        {
            this.num.text = Model.Instance.D.City.GetSoldierCount(this.classId).ToString();
        }
    }

    public void SetAtlas(UIAtlas atlas)
    {
        this.thumbnailSprite.atlas = atlas;
        this.thumbnailSprite.spriteName = thumbnailName;
        this.thumbnailSprite.enabled = true;
    }
    
    public virtual void OnUnspawn()
    {
        // Drops the parent reference when the cell is returned for reuse.
        parent = null;
    }

    protected virtual void OnDisable()
    {

    }
}
