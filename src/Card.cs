using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Card : MonoBehaviour {

    public tk2dSprite card;

    public tk2dTextMesh cardText;

    public tk2dSprite corner;

    public tk2dSprite cornerIcon;

    public tk2dSprite icon;

    public tk2dSprite ingredient;

    public tk2dSprite labelLeft;

    public tk2dSprite labelLeftIcon;

    public tk2dSprite labelRight;

    public tk2dSprite labelRightIcon;

    public tk2dSprite labelCenterIcon;

    public tk2dSprite stackShadow;

    public tk2dSprite dragShadow;

    public bool HasMovedLeft;

    public bool HasMovedRight;

    public float currentCardPosInPlayArea;

    public string cardString;

    public int value;

    public string type;

    public string labelType;

    public string symbol0;

    public string symbol1;

    public bool isSetup;

    public bool isCardBack;

    public int stackIndex;

    /// <summary>
    /// Sets the draw order for every sprite and the text of the card around a base layer. Passing
    /// GameController's next highest layer brings the card above all others.
    /// </summary>
    public void MoveCardToLayer(int layer)
    {
        if (!this.isCardBack)
        {
            // Face parts stack on the base, for example base 10: ingredient at 11, corner and
            // labels at 12, text and icons at 13.
            this.card.SortingOrder = layer;
            this.ingredient.SortingOrder = layer + 1;
            this.corner.SortingOrder = layer + 2;
            this.cornerIcon.SortingOrder = layer + 2;
            this.cardText.SortingOrder = layer + 3;
            this.icon.SortingOrder = layer + 3;
            this.labelLeft.SortingOrder = layer + 2;
            this.labelLeftIcon.SortingOrder = layer + 3;
            this.labelRight.SortingOrder = layer + 2;
            this.labelRightIcon.SortingOrder = layer + 3;
            this.labelCenterIcon.SortingOrder = layer + 3;
            // Both shadows sit one layer below the card so they show only around its edges.
            this.stackShadow.SortingOrder = layer - 1;
            this.dragShadow.SortingOrder = layer - 1;
        }
        else
        {
            // A card back only sets its base sprite and stack shadow. The face-part fields are not
            // touched in this case.
            this.card.SortingOrder = layer;
            this.stackShadow.SortingOrder = layer - 1;
        }
    }

    /// <summary>
    /// Maps a symbol name to its tint. Any name not listed, including an empty string, falls
    /// through to the black skull colour.
    /// </summary>
    private Color32 GetColorForSymbol(string symbol)
    {
        Color32 circleColor = new Color32 (32, 161, 251, 255);
        Color32 squareColor = new Color32 (114, 178, 97, 255);
        Color32 triangleColor = new Color32 (253, 210, 77, 255);
        Color32 skullColor = new Color32 (0, 0, 0, 255);
        Color32 xColor = new Color32 (246, 59, 59, 255);
        Color32 sparkleColor = new Color32 (228, 0, 255, 255);

        if (symbol == "circle")
        {
            return circleColor;
        }
        if (symbol == "square")
        {
            return squareColor;
        }
        if (symbol == "triangle")
        {
            return triangleColor;
        }
        if (symbol == "x")
        {
            return xColor;
        }
        if (symbol == "magic")
        {
            return sparkleColor;
        }
        if (symbol == "skull")
        {
            return skullColor;
        }
        return skullColor;
    }

    /// <summary>
    /// Writes the current value to the text mesh. Commit is needed so tk2d rebuilds the mesh;
    /// without it the shown number does not change.
    /// </summary>
    public void UpdateValues()
    {
        this.cardText.text = this.value.ToString();
        this.cardText.Commit();
    }

    private void Punch()
    {
        // Punches the scale by one unit for half a second, with 10 vibrations and full elasticity.
        base.transform.DOPunchScale(new Vector3(1f, 1f, 1f), 0.5f, 10, 1f);
    }

    /// <summary>
    /// Shows or hides the lifted-while-dragging look. Showing offsets the drag shadow, enlarges the
    /// card and swaps which shadow is visible. Hiding returns the shadow and scale, then swaps the
    /// shadows back once the move completes.
    /// </summary>
    public void ToggleDragShadow(bool toVisible)
    {
        if (toVisible)
        {
            // Offsetting the drag shadow down and right by 50 units makes the card look raised off
            // the table.
            this.dragShadow.gameObject.transform.DOLocalMove(new Vector3(50f, -50f, 0f), 0.2f, false).SetEase(Ease.OutQuad);
            base.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f).SetEase(Ease.OutBack);
            DOTween.ToAlpha(() => this.dragShadow.color, delegate(Color x)
            {
                this.dragShadow.color = x;
            }, 1f, 0.2f);
            // The stack shadow fades out while the drag shadow fades in, so only one shadow shows
            // at a time.
            DOTween.ToAlpha(() => this.stackShadow.color, delegate(Color x)
            {
                this.stackShadow.color = x;
            }, 0f, 0.2f);
        }
        else
        {
            // The alpha swap is deferred to HideDragShadow through OnComplete, so the drag shadow
            // fades only after it has slid back under the card.
            this.dragShadow.gameObject.transform.DOLocalMove(Vector3.zero, 0.2f, false).OnComplete(new TweenCallback(this.HideDragShadow)).SetEase(Ease.InOutSine);
            this.dragShadow.gameObject.transform.DOLocalMove(new Vector3(0f, 0f, 0f), 0.2f, false).SetEase(Ease.InOutSine);
            base.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.InOutSine);
        }
    }

    /// <summary>
    /// Reverses the alpha swap from ToggleDragShadow: the drag shadow fades to transparent and the
    /// stack shadow back to opaque, both over 0.2 seconds.
    /// </summary>
    private void HideDragShadow()
    {
        DOTween.ToAlpha(() => this.dragShadow.color, delegate(Color x)
        {
            this.dragShadow.color = x;
        }, 0f, 0.2f);
        DOTween.ToAlpha(() => this.stackShadow.color, delegate(Color x)
        {
            this.stackShadow.color = x;
        }, 1f, 0.2f);
    }

    /// <summary>
    /// Tweens every face sprite, both shadows and the text to the given alpha over time seconds.
    /// The target colour is white, so each element's RGB also moves to white, the black value text
    /// included.
    /// </summary>
    public void FadeTo(float alpha, float time)
    {
        var sprites = new [] {
            this.card, this.corner, this.ingredient, this.cornerIcon, this.icon,
            this.labelLeft, this.labelLeftIcon, this.labelRight, this.labelRightIcon,
            this.labelCenterIcon, this.stackShadow, this.dragShadow
        };
        for (int k = 0; k < sprites.Length; k++) {
            // Each HOTween call animates the named "color" property of its target with an ease-out
            // sine and no delay.
            Holoville.HOTween.HOTween.To(sprites[k], time, "color", new Color(1f, 1f, 1f, alpha), false, Holoville.HOTween.EaseType.EaseOutSine, 0f);
        }
        Holoville.HOTween.HOTween.To(this.cardText, time, "color", new Color(1f, 1f, 1f, alpha), false, Holoville.HOTween.EaseType.EaseOutSine, 0f);
    }

    /// <summary>
    /// Starts the shake coroutine, so the call returns at once while the animation plays.
    /// </summary>
    public void ShakeCard()
    {
        this.StartCoroutine(this.CoShakeCard());
    }

    /// <summary>
    /// Squeezes the card to 90% in 0.1 seconds, then lets it spring back to full size with a
    /// one-second elastic ease.
    /// </summary>
    private IEnumerator CoShakeCard()
    {
        this.transform.DOScale (new Vector3 (0.9f, 0.9f, 0.9f), 0.1f).SetEase (Ease.OutQuad);
        yield return new WaitForSeconds(0.1f);
        this.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutElastic);
        yield break;
    }

    /// <summary>
    /// Resets a face card to a blank, hidden-face state. It disables the collider, hides every face
    /// part, restores full opacity and clears the parsed card fields. cardString is left as it was
    /// and is replaced by the next Create.
    /// </summary>
    private void OnSpawned()
    {
        if (!this.isCardBack)
        {
            // The collider stays off until ShowCard or CoFlipCard turns it on, so a face-down card
            // cannot be clicked or dragged.
            base.GetComponent<Collider>().enabled = false;
            this.corner.gameObject.SetActive(false);
            this.icon.gameObject.SetActive(false);
            this.cornerIcon.gameObject.SetActive(false);
            this.ingredient.gameObject.SetActive(false);
            this.cardText.gameObject.SetActive(false);
            this.labelLeft.gameObject.SetActive(false);
            this.labelLeftIcon.gameObject.SetActive(false);
            this.labelRight.gameObject.SetActive(false);
            this.labelRightIcon.gameObject.SetActive(false);
            this.labelCenterIcon.gameObject.SetActive(false);
            this.stackShadow.gameObject.SetActive(true);
            this.dragShadow.gameObject.SetActive(true);
            tk2dSprite[] spritesToReset = new []
            {
                this.card, this.corner, this.icon, this.labelLeft, this.labelLeftIcon, this.labelRight,
                this.labelRightIcon, this.labelCenterIcon, this.stackShadow, this.dragShadow, this.ingredient
            };
            foreach (var sprite in spritesToReset)
            {
                // Only alpha is reset here, so earlier tints such as the corner colour keep their
                // RGB.
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
            }
            this.cardText.color = new Color(this.cardText.color.r, this.cardText.color.g, this.cardText.color.b, 1f);
            // The drag shadow starts transparent and becomes visible only through
            // ToggleDragShadow.
            this.dragShadow.color = new Color(1f, 1f, 1f, 0f);
            // Cleared so that ShowCard or CoFlipCard must parse cardString again before these are
            // used.
            this.type = string.Empty;
            this.labelType = string.Empty;
            this.symbol0 = string.Empty;
            this.symbol1 = string.Empty;
            this.value = 0;
        }
    }

    /// <summary>
    /// Parses cardString and sets up the face-down look. The format is type/value, followed by '#'
    /// and a label part. For example, "square/2#left/x/" gives type "square", value 2, a green
    /// corner and icon "cardArrowIconsquare".
    /// </summary>
    public void Create(string cardString, int deckIndex)
    {
        this.cardString = cardString;
        // The part before '#' holds type and value. The part after it is read only when the card
        // is shown.
        string[] mainSplitCardString = this.cardString.Split(new char[]
        {
            '#'
        });
        string[] cardValueSplit = mainSplitCardString[0].Split(new char[]
        {
            '/'
        });
        this.corner.color = this.GetColorForSymbol(cardValueSplit[0]);
        this.cornerIcon.color = this.GetColorForSymbol(cardValueSplit[0]);
        this.icon.SetSprite("cardArrowIcon" + cardValueSplit[0]);
        // deckIndex 0 to 3 picks the card-back art. Any other index leaves the base sprite as it
        // was.
        switch (deckIndex)
        {
            case 0:
                this.card.SetSprite("cardBackCircle");
                break;
            case 1:
                this.card.SetSprite("cardBackSquare");
                break;
            case 2:
                this.card.SetSprite("cardBackTriangle");
                break;
            case 3:
                this.card.SetSprite("cardBackX");
                break;
        }
        this.card.color = new Color(1f, 1f, 1f, 1f);
        this.type = cardValueSplit[0];
        // int.Parse throws if the second field is missing or not a number.
        this.value = int.Parse(cardValueSplit[1]);
        if (this.type == "skull")
        {
            // Skull values are stored as negatives, so "skull/2" gives -2. ShowCard and CoFlipCard
            // use this to pick the skull ingredient.
            this.value *= -1;
        }
        this.cardText.text = this.value.ToString();
        this.cardText.Commit();
    }

    /// <summary>
    /// Turns a created card face up at once, with no animation. It relies on Create having set
    /// type, value and cardString. Its face logic matches CoFlipCard's, so a change to one should
    /// be made in both.
    /// </summary>
    public void ShowCard()
    {
        print("flip");
        // Raises the revealed card above all others before its face parts are turned on.
        this.MoveCardToLayer(GameController.Instance.GetNextHighestSortLayer());
		GetComponent<BoxCollider> ().enabled = true;
        this.cardText.gameObject.SetActive(true);
        this.ingredient.gameObject.SetActive(true);
        this.labelLeft.gameObject.SetActive(true);
        this.labelRight.gameObject.SetActive(true);
        this.labelCenterIcon.gameObject.SetActive(true);
        this.dragShadow.gameObject.SetActive(true);
        this.card.SetSprite("cardBase" + this.type);
        this.card.color = new Color(1f, 1f, 1f, 1f);
        // Only non-skull cards have a label part after '#'. A skull card string may end after its
        // value.
        if (this.type != "skull")
        {
            string[] mainSplitCardString = this.cardString.Split(new char[]
            {
                '#'
            });
            // The label part must split into three fields, type/symbol0/symbol1, or indexing
            // fails. The third field may be empty when only one symbol is used.
            string[] labelSplit = mainSplitCardString[1].Split(new char[]
            {
                '/'
            });
            this.cardText.color = new Color(0f, 0f, 0f, 1f);
            this.labelType = labelSplit[0];
            this.symbol0 = labelSplit[1];
            this.symbol1 = labelSplit[2];
            // Each label type keeps only its own sprites. "left" and "right" show one side
            // labelled with symbol0, "any" shows the bottom centre icon, "both" shows left with
            // symbol0 and right with symbol1, and "non" hides all labels.
            switch (labelSplit[0])
            {
                case "left":
                    this.labelLeft.SetSprite("label" + this.symbol0);
                    this.labelRight.gameObject.SetActive(false);
                    this.labelRightIcon.gameObject.SetActive(false);
                    this.labelCenterIcon.gameObject.SetActive(false);
                    break;
                case "right":
                    this.labelRight.SetSprite("label" + this.symbol0);
                    this.labelLeft.gameObject.SetActive(false);
                    this.labelLeftIcon.gameObject.SetActive(false);
                    this.labelCenterIcon.gameObject.SetActive(false);
                    break;
                case "any":
                    this.labelCenterIcon.SetSprite("labelBottom" + this.symbol0);
                    this.labelLeft.gameObject.SetActive(false);
                    this.labelLeftIcon.gameObject.SetActive(false);
                    this.labelRight.gameObject.SetActive(false);
                    this.labelRightIcon.gameObject.SetActive(false);
                    break;
                case "both":
                    this.labelLeft.SetSprite("label" + this.symbol0);
                    this.labelRight.SetSprite("label" + this.symbol1);
                    this.labelCenterIcon.gameObject.SetActive(false);
                    break;
                case "non":
                    this.labelLeft.gameObject.SetActive(false);
                    this.labelLeftIcon.gameObject.SetActive(false);
                    this.labelRight.gameObject.SetActive(false);
                    this.labelRightIcon.gameObject.SetActive(false);
                    this.labelCenterIcon.gameObject.SetActive(false);
                    break;
            }
        }
        else if (this.type == "skull")
        {
            this.cardText.color = new Color(1f, 1f, 1f, 1f);
            this.labelLeft.gameObject.SetActive(false);
            this.labelLeftIcon.gameObject.SetActive(false);
            this.labelRight.gameObject.SetActive(false);
            this.labelRightIcon.gameObject.SetActive(false);
            this.labelCenterIcon.gameObject.SetActive(false);
        }
        // Skull ingredient art is picked from the negated value: -1 gives black_0 and -3 gives
        // black_2. Other values leave the ingredient sprite unchanged.
        if (this.type == "skull")
        {
            if (this.value == -1)
            {
                this.ingredient.SetSprite("black_0");
            }
            else if (this.value == -2)
            {
                this.ingredient.SetSprite("black_1");
            }
            else if (this.value == -3)
            {
                this.ingredient.SetSprite("black_2");
            }
        }
        else
        {
            // The ingredient sprite name is the card's colour prefix plus a suffix from the label.
            // For example, type "square" with a left label of "x" gives "green_red", and with
            // "both" gives "green_both".
            string colorPrefix = string.Empty;
            switch (this.type)
            {
                case "circle":
                    colorPrefix = "blue_";
                    break;
                case "square":
                    colorPrefix = "green_";
                    break;
                case "triangle":
                    colorPrefix = "yellow_";
                    break;
                case "x":
                    colorPrefix = "red_";
                    break;
            }
            // An unknown labelType or symbol0 sets no ingredient sprite, keeping whatever it
            // showed before.
            switch (this.labelType)
            {
                case "left":
                case "right":
                case "any":
                    switch (this.symbol0)
                    {
                        case "circle":
                            this.ingredient.SetSprite(colorPrefix + "blue");
                            break;
                        case "square":
                            this.ingredient.SetSprite(colorPrefix + "green");
                            break;
                        case "triangle":
                            this.ingredient.SetSprite(colorPrefix + "yellow");
                            break;
                        case "x":
                            this.ingredient.SetSprite(colorPrefix + "red");
                            break;
                        case "skull":
                            this.ingredient.SetSprite(colorPrefix + "black");
                            break;
                    }
                    // Returning here ends ShowCard. Nothing follows the switch, so the result is
                    // the same as a break.
                    return;
                case "both":
                    this.ingredient.SetSprite(colorPrefix + "both");
                    return;
                case "non":
                    this.ingredient.SetSprite(colorPrefix + "none");
                    break;
            }
        }
    }

    /// <summary>
    /// Animated version of ShowCard. The card rises 50 units while its x-scale shrinks to zero, so
    /// it turns edge-on. The face is swapped while it is invisible, then the card drops back and
    /// widens to full size.
    /// </summary>
    public IEnumerator CoFlipCard()
    {
        this.MoveCardToLayer(GameController.Instance.GetNextHighestSortLayer());
        float speed = 0.2f;
        this.GetComponent<BoxCollider>().enabled = true;
        // The lift keeps x and y relative to the current local position but forces z to 0.
        this.transform.DOLocalMove (new Vector3 (this.transform.localPosition.x, this.transform.localPosition.y + 50f, 0f), speed, false).SetEase (Ease.InQuad);
        this.transform.DOScale (new Vector3 (0f, 1.05f, 1.05f), speed).SetEase (Ease.InQuad);
        // The extra 0.05 seconds lets the shrink tween finish before the sprites change, so the
        // swap is not seen mid-turn.
        yield return new WaitForSeconds(speed + 0.05f);
        AudioController.Play("flipCard");
        this.cardText.gameObject.SetActive(true);
        this.ingredient.gameObject.SetActive(true);
        this.labelLeft.gameObject.SetActive(true);
        this.labelRight.gameObject.SetActive(true);
        this.labelCenterIcon.gameObject.SetActive(true);
        this.dragShadow.gameObject.SetActive(true);
        // From here to the ingredient choice the logic matches ShowCard and must be kept in step
        // with it.
        this.card.SetSprite("cardBase" + this.type);
        this.card.color = new Color(1f, 1f, 1f, 1f);
        if (this.type != "skull")
        {
            string[] mainSplitCardString = this.cardString.Split(new char[]
            {
                '#'
            });
            string[] labelSplit = mainSplitCardString[1].Split(new char[]
            {
                '/'
            });
            this.cardText.color = new Color(0f, 0f, 0f, 1f);
            this.labelType = labelSplit[0];
            this.symbol0 = labelSplit[1];
            this.symbol1 = labelSplit[2];
            switch (labelSplit[0])
            {
                case "left":
                    this.labelLeft.SetSprite("label" + this.symbol0);
                    this.labelRight.gameObject.SetActive(false);
                    this.labelRightIcon.gameObject.SetActive(false);
                    this.labelCenterIcon.gameObject.SetActive(false);
                    break;
                case "right":
                    this.labelRight.SetSprite("label" + this.symbol0);
                    this.labelLeft.gameObject.SetActive(false);
                    this.labelLeftIcon.gameObject.SetActive(false);
                    this.labelCenterIcon.gameObject.SetActive(false);
                    break;
                case "both":
                    this.labelLeft.SetSprite("label" + this.symbol0);
                    this.labelRight.SetSprite("label" + this.symbol1);
                    this.labelCenterIcon.gameObject.SetActive(false);
                    break;
                case "any":
                    this.labelCenterIcon.SetSprite("labelBottom" + this.symbol0);
                    this.labelLeft.gameObject.SetActive(false);
                    this.labelLeftIcon.gameObject.SetActive(false);
                    this.labelRight.gameObject.SetActive(false);
                    this.labelRightIcon.gameObject.SetActive(false);
                    break;
                case "non":
                    this.labelLeft.gameObject.SetActive(false);
                    this.labelLeftIcon.gameObject.SetActive(false);
                    this.labelRight.gameObject.SetActive(false);
                    this.labelRightIcon.gameObject.SetActive(false);
                    this.labelCenterIcon.gameObject.SetActive(false);
                    break;
            }
        }
        else if (this.type == "skull")
        {
            this.cardText.color = new Color(1f, 1f, 1f, 1f);
            this.labelLeft.gameObject.SetActive(false);
            this.labelLeftIcon.gameObject.SetActive(false);
            this.labelRight.gameObject.SetActive(false);
            this.labelRightIcon.gameObject.SetActive(false);
            this.labelCenterIcon.gameObject.SetActive(false);
        }
        if (this.type == "skull")
        {
            if (this.value == -1)
            {
                this.ingredient.SetSprite("black_0");
            }
            else if (this.value == -2)
            {
                this.ingredient.SetSprite("black_1");
            }
            else if (this.value == -3)
            {
                this.ingredient.SetSprite("black_2");
            }
        }
        else
        {
            string colorPrefix = string.Empty;
            switch (this.type)
            {
                case "circle":
                    colorPrefix = "blue_";
                    break;
                case "square":
                    colorPrefix = "green_";
                    break;
                case "triangle":
                    colorPrefix = "yellow_";
                    break;
                case "x":
                    colorPrefix = "red_";
                    break;
            }
            switch (this.labelType)
            {
                case "left":
                case "any":
                case "right":
                    switch (this.symbol0)
                    {
                        case "circle":
                            this.ingredient.SetSprite(colorPrefix + "blue");
                            break;
                        case "square":
                            this.ingredient.SetSprite(colorPrefix + "green");
                            break;
                        case "triangle":
                            this.ingredient.SetSprite(colorPrefix + "yellow");
                            break;
                        case "x":
                            this.ingredient.SetSprite(colorPrefix + "red");
                            break;
                        case "skull":
                            this.ingredient.SetSprite(colorPrefix + "black");
                            break;
                    }
                    // A break, not a return, is needed here, so the drop-back tweens below still
                    // run. A return would leave the card raised and edge-on.
                    break;
                case "both":
                    this.ingredient.SetSprite(colorPrefix + "both");
                    break;
                case "non":
                    this.ingredient.SetSprite(colorPrefix + "none");
                    break;
            }
        }
        // This subtracts the same 50 units the lift added, which assumes nothing else has moved
        // the card during the flip.
        this.transform.DOLocalMove (new Vector3 (this.transform.localPosition.x, this.transform.localPosition.y - 50f, 0f), speed, false).SetEase (Ease.InQuad);
        this.transform.DOScale (Vector3.one, speed).SetEase (Ease.InQuad);

        yield break;
    }
}
