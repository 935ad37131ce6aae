/*
 * Runtime skin data built from a GameManager.SkinConfig. It copies the config values and, unless
 * the skin is the random-skin entry, looks up the head, body and bullet sprites in
 * GameManager.skinSprites by name-based keys and loads an optional effect prefab from Effects/.
 * GetBodySprite and GetBodyShadowSprite map a segment's position along the snake to an array index
 * according to bodySpriteType.
 */
using UnityEngine;

[System.Serializable]
public class Skin
{
    public int index;
    public string name;
    public int type;
    public int cost;
    public int piece;
    public bool bulletRotate;
    public Sprite headSprite;
    public Sprite headShadowSprite;
    public Sprite bulletSprite;
    public Sprite[] bodySprites;
    public Sprite[] bodyShadowSprites;
    public int bodySpriteType;
    public GameObject effect;

    public int level;
    public int skillType;

    public Skin(int index, GameManager.SkinConfig config)
    {
        this.index = index;
        this.name = config.name;
        this.type = config.type;
        this.cost = config.cost;
        this.piece = config.piece;
        this.level = config.level;
        this.bulletRotate = config.bulletRotate;
        this.skillType = config.skillType;
        // The random skin gets no sprites; bodySprites stays null, so the getters return null.
        if (!IsRandom())
        {
            headSprite = GameManager.instance.skinSprites[name + "_head"];
            bodySprites = new Sprite[config.bodySpriteCount];
            bodySprites[0] = GameManager.instance.skinSprites[name + "_body"];
            bodyShadowSprites = new Sprite[config.bodySpriteCount];
            // Body keys are name_body for the first sprite and then name_body1, name_body2 and so
            // on.
            for (int i = 1; i < bodySprites.Length; i++)
            {
                bodySprites[i] = GameManager.instance.skinSprites[name + "_body" + i];
            }
            if (string.IsNullOrEmpty(config.bulletName))
            {
                // When no bullet name is set, the key of the last body sprite is used; for
                // example, three body sprites give name_body2 and one gives name_body.
                config.bulletName = name + "_body" + (bodySprites.Length - 1 > 0 ? (bodySprites.Length - 1).ToString() : string.Empty);
            }
            bulletSprite = GameManager.instance.skinSprites[config.bulletName];
            this.bodySpriteType = config.bodySpriteType;
            if (!string.IsNullOrEmpty(config.effect))
            {
                this.effect = Resources.Load<GameObject>("Effects/" + config.effect);
            }
        }
    }

    public bool IsRandom()
    {
        return name == GameManager.RANDOM_SKIN;
    }

    /// <summary>
    /// index is the segment's position from the head and count is the number of segments. A
    /// positive bodySpriteType uses sprites in order and maps positions past the end to min(type,
    /// last index). A negative type counts from the tail in the same way, and zero cycles through
    /// the sprites. For example, type 0 with three sprites maps position 4 to 1, and type -2 with
    /// count 10 and index 0 gives 9, which becomes min(2, 2) = 2.
    /// </summary>
    public Sprite GetBodySprite(int index, int count)
    {
        if (bodySprites == null)
        {
            return null;
        }
        if (bodySpriteType > 0)
        {
            if (index >= bodySprites.Length)
            {
                index = Mathf.Min(bodySpriteType, bodySprites.Length - 1);
            }
        }
        else if (bodySpriteType < 0)
        {
            index = count - index - 1;
            if (index >= bodySprites.Length)
            {
                index = Mathf.Min(-bodySpriteType, bodySprites.Length - 1);
            }
        }
        else
        {
            index %= bodySprites.Length;
        }
        // In the negative case, an index past count makes count - index - 1 negative, so the index
        // is raised to 0.
        if (index < 0)
        {
            index = 0;
        }
        return bodySprites[index];
    }

    /// <summary>
    /// Applies the same mapping as GetBodySprite to the shadow array.
    /// </summary>
    public Sprite GetBodyShadowSprite(int index, int count)
    {
        if (bodyShadowSprites == null)
        {
            return null;
        }
        if (bodySpriteType > 0)
        {
            if (index >= bodyShadowSprites.Length)
            {
                index = Mathf.Min(bodySpriteType, bodyShadowSprites.Length - 1);
            }
        }
        else if (bodySpriteType < 0)
        {
            index = count - index - 1;
            if (index >= bodyShadowSprites.Length)
            {
                index = Mathf.Min(-bodySpriteType, bodyShadowSprites.Length - 1);
            }
        }
        else
        {
            index %= bodyShadowSprites.Length;
        }
        return bodyShadowSprites[index];
    }
}
