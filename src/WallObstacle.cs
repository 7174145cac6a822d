/*
 * Builds a field boundary wall. Init sizes its rect and collider from the map dimensions, lines
 * Top and Bottom walls with tiled decorative images, then sets up the OutOfFieldObstacle beyond
 * it. Any snake head touching it reports a crash with impactDamage and increments the round's wall
 * collision count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WallObstacle : BaseFieldComponent
{
    public WallType WallType;
    public int width = 32;
    public int height = 32;

    [SerializeField] BoxCollider2D boxCollider;
    [SerializeField] Image thisWallImage;
    [SerializeField] private float impactDamage = -10000;
    [SerializeField] private Image imagePrefab;
    [SerializeField] private OutOfFieldObstacle outOfFieldObstacle;

    public  float prefabHeight = 95;
    public  float prefabWidth = 384;
    public  float imageOffestY = 17;

    protected RectTransform rectTr;

    protected override void Awake()
    {
        rectTr = GetComponent<RectTransform>();
    }

    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        Logger.Log(LogMode.Normal, LoggerLogType.Snake, "head crashed - wall");
        _head.Owner.HeadCrashed(DeadReason.CollisionObstacle, impactDamage, false);
        GameManager.Instance.RoundStats.WallCollisions++;
    }

    public void Init( float lenghtInPixels, Vector2 mapSize,
        List<Sprite> imagesToSetup, Sprite imageToShow)
    {
        thisWallImage.overrideSprite = imageToShow;

        switch (WallType)
        {
            case WallType.Top:
            
                // Top spans the map plus one width on each side and is shifted left by width to
                // overhang both corners. With lenghtInPixels 64, mapSize.x 10 and width 32, it is
                // 704 wide and starts 32 left of the pivot.
                rectTr.sizeDelta = new Vector2(lenghtInPixels * mapSize.x + width * 2, height + prefabHeight);
                boxCollider.size = rectTr.sizeDelta;
                rectTr.position += new Vector3(-width, 0, 0);
                // Positive offsets place the collider right of and above the pivot; Bottom uses a
                // negative y so its collider hangs below, and Left extends left and down.
                boxCollider.offset = new Vector2(boxCollider.size.x / 2, boxCollider.size.y / 2);
                SpawnImages((int)mapSize.x * 2, imageOffestY, imagesToSetup);
                break;
            case WallType.Bottom:
                rectTr.sizeDelta = new Vector2(lenghtInPixels * mapSize.x + width * 2, height);
                boxCollider.size = rectTr.sizeDelta;
                boxCollider.offset = new Vector2(boxCollider.size.x / 2, boxCollider.size.y / -2);
                // Bottom sits lenghtInPixels × mapSize.y below the origin, at the map's lower
                // edge.
                rectTr.position = new Vector3(-width, lenghtInPixels * mapSize.y * -1, 0);
                SpawnImages((int)mapSize.x*2, (prefabHeight/2+ imageOffestY)* -1, imagesToSetup);
                break;
            case WallType.Left:
                rectTr.sizeDelta = new Vector2(width, lenghtInPixels * mapSize.y);
                boxCollider.size = rectTr.sizeDelta;
                boxCollider.offset = new Vector2(boxCollider.size.x / -2, boxCollider.size.y / -2);
                break;
            case WallType.Right:
                rectTr.position = new Vector3(lenghtInPixels * mapSize.x, 0, 0);
                rectTr.sizeDelta = new Vector2(width, lenghtInPixels * mapSize.y);
                boxCollider.size = rectTr.sizeDelta;
                boxCollider.offset = new Vector2(boxCollider.size.x / 2, boxCollider.size.y / -2);
                break;

            default:
                break;
        }
        // Called last because OutOfFieldObstacle copies this rect's final position and sizeDelta.
        outOfFieldObstacle.Initialize(WallType, rectTr);
    }

    void SpawnImages(int count, float offset, List<Sprite> imagesToSetup)
    {
        int spriteIndex = 0;

        for (int i = 0; i < count; i++)
        {
        
                Image imageToAdd = Instantiate(imagePrefab, rectTr);
                imageToAdd.rectTransform.sizeDelta = new Vector2(prefabWidth, prefabHeight);
                // Images sit side by side, each centred half a prefab width in from its slot and
                // shifted by width. With the defaults the first centre is at 224 and the next at
                // 608.
                imageToAdd.rectTransform.localPosition = new Vector3(prefabWidth * i + prefabWidth / 2 + width, offset, 0);

                if (imagesToSetup != null)
                {
                    // Sprites repeat in order: three sprites over five images give indices 0, 1,
                    // 2, 0, 1.
                    imageToAdd.overrideSprite = imagesToSetup[spriteIndex];
                    spriteIndex++;
                    if (spriteIndex >= imagesToSetup.Count)
                    {
                        spriteIndex = 0;
                    }
                }
                else
                {
                    Logger.LogError("null list to fill images");
                }
        }
    }
}
