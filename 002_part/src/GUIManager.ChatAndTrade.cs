/*
 * Immediate-mode GUI code that draws the farm and building-material pickers, the resizable
 * notification and chat log, and the merchant trade dialog. It also handles the trade that the
 * dialog shows. Because these are IMGUI calls, each method only works when called during an OnGUI
 * pass, where the buttons it draws also report clicks. Choosing a picker row writes design
 * settings into the ControlPlayer on controllerObj, calls StartDesigning, and raises
 * farmTypeChosen or buildTypeChosen. MerchantTrade adds one entry to each of the four trade lists
 * and sets tradeWindow. TradeWindow reads the last entry of each list and pauses the game through
 * Time.timeScale until the player accepts or declines. AddTextLine feeds the parallel line and
 * link lists that ChatBox renders.
 */
using UnityEngine;

public partial class GUIManager : MonoBehaviour
{

    #region Sub-Menu Functions

    /// <summary>
    /// Draws one clickable row for each of the eight resources at indices 32 to 39 of
    /// resourceObjects, inside a 160-pixel-high scroll view. Picking a row sets design type 3 and a
    /// crop type, then starts designing.
    /// </summary>
    public void ChooseFarmType()
    {
        int n = 0;
        // The view sits 62 pixels below dStartX/dStartY, so it shares its origin with the
        // build-material list.
        Rect m_Position = new Rect(dStartX, dStartY + 28 + 34, 236, 160);
        Rect scrollRect = new Rect(0,0, 200, 80 * 4 - 4);
        farmScrollPosition = GUI.BeginScrollView(m_Position, farmScrollPosition, scrollRect);
        // cropType is the offset from the first farm resource, so j = 32 gives crop 0 and j = 39
        // gives crop 7.
        for (int j = 32 ; j < 40 ; j++)
        {
            // The button has no text and uses blankButtonStyle; it is drawn first so that it
            // covers the whole 36-pixel row, and the box, icon and labels drawn after it sit on
            // top.
            if (GUI.Button(new Rect(10,4 + n*40,206,36),string.Empty,blankButtonStyle))
            {
                controllerObj.GetComponent<ControlPlayer>().designType = 3;
                controllerObj.GetComponent<ControlPlayer>().cropType = j - 32;
                controllerObj.GetComponent<ControlPlayer>().StartDesigning();
                farmTypeChosen = true;
            }
            GUI.Box(new Rect(12,4 + n*40,36,36),"",boxStyle);
            // The texture rect is 64 by 64, larger than the 36-pixel box under it, so the icon
            // extends past the box edge.
            GUI.DrawTexture(new Rect(12,4 + n*40,64,64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().tile);
            GUI.Label(new Rect(58,14 + n*40,144,24),resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().resourceName, textStyle);
            // The right-hand number is the materials entry at the resource's resourceIndex, not
            // the list position j.
            GUI.Label(new Rect(176,14 + n*40,100,24), materials[resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().resourceIndex].ToString(), textStyle);
            n ++;
        }
        GUI.EndScrollView();
    }

    /// <summary>
    /// Builds a single scrolling list of 22 build choices from scattered resourceObjects ranges and
    /// a few fixed rows. Every choice sets designType 1 and a buildTile, then calls StartDesigning.
    /// Each row advances n by one, so rows stack 40 pixels apart.
    /// </summary>
    public void ChooseBuildMaterial()
    {
        int n = 0;
        tutorText = "Choose a building material.";
        Rect m_Position = new Rect(dStartX, dStartY + 28 + 34, 234, 200);
        // The 880-pixel content height fits the 22 rows exactly: the last row has n = 21 and
        // starts at 4 + 21*40 = 844, and its 36-pixel button ends at 880.
        Rect scrollRect = new Rect(0,0, 200, 880);
        buildScrollPosition = GUI.BeginScrollView(m_Position, buildScrollPosition, scrollRect);
        // Indices 0 to 2 and then 4 to 5 are listed, so index 3 is skipped; n carries on across
        // every loop, so the rows stay contiguous.
        for (int j = 0 ; j < 3 ; j++)
        {
            if (GUI.Button(new Rect(10,4 + n*40,206,36),string.Empty,blankButtonStyle))
            {
                controllerObj.GetComponent<ControlPlayer>().designType = 1;
                controllerObj.GetComponent<ControlPlayer>().buildTile = resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().block;
                controllerObj.GetComponent<ControlPlayer>().StartDesigning();
                buildTypeChosen = true;
            }
            GUI.Box(new Rect(12,4 + n*40,36,36),"",boxStyle);
            GUI.DrawTexture(new Rect(12,4 + n*40,64,64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().tile);
            GUI.Label(new Rect(58,14 + n*40,144,24),resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().resourceName, textStyle);
            GUI.Label(new Rect(176,14 + n*40,100,24), materials[resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().resourceIndex].ToString(), textStyle);
            n ++;
        }
        for (int j = 4 ; j < 6 ; j++)
        {
            if (GUI.Button(new Rect(10,4 + n*40,206,36),string.Empty,blankButtonStyle))
            {
                controllerObj.GetComponent<ControlPlayer>().designType = 1;
                controllerObj.GetComponent<ControlPlayer>().buildTile = resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().block;
                controllerObj.GetComponent<ControlPlayer>().StartDesigning();
                buildTypeChosen = true;
            }
            GUI.Box(new Rect(12,4 + n*40,36,36),"",boxStyle);
            GUI.DrawTexture(new Rect(12,4 + n*40,64,64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().tile);
            GUI.Label(new Rect(58,14 + n*40,144,24),resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().resourceName, textStyle);
            GUI.Label(new Rect(176,14 + n*40,100,24), materials[resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().resourceIndex].ToString(), textStyle);
            n ++;
        }
        for (int j = 44 ; j < 50 ; j++)
        {
            if (GUI.Button(new Rect(10,4 + n*40,206,36),string.Empty,blankButtonStyle))
            {
                controllerObj.GetComponent<ControlPlayer>().designType = 1;
                controllerObj.GetComponent<ControlPlayer>().buildTile = resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().block;
                controllerObj.GetComponent<ControlPlayer>().StartDesigning();
                buildTypeChosen = true;
            }
            GUI.Box(new Rect(12,4 + n*40,36,36),"",boxStyle);
            GUI.DrawTexture(new Rect(12,4 + n*40,64,64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().tile);
            GUI.Label(new Rect(58,14 + n*40,144,24),resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().resourceName, textStyle);
            GUI.Label(new Rect(176,14 + n*40,100,24), materials[resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().resourceIndex].ToString(), textStyle);
            n ++;
        }
        // The next four rows are written out by hand. Two of them take their block from
        // resourceObjects 26 and 27; the other two use the fixed buildTile values 22 and 27.
        int i = 26;
        if (GUI.Button(new Rect(10,4 + n*40,206,36),string.Empty,blankButtonStyle))
        {
            controllerObj.GetComponent<ControlPlayer>().designType = 1;
            controllerObj.GetComponent<ControlPlayer>().buildTile = resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().block;
            controllerObj.GetComponent<ControlPlayer>().StartDesigning();
            buildTypeChosen = true;
        }
        GUI.Box(new Rect(12,4 + n*40,36,36),"",boxStyle);
        GUI.DrawTexture(new Rect(12,4 + n*40,64,64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().tile);
        GUI.Label(new Rect(58,14 + n*40,144,24),resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceName, textStyle);
        GUI.Label(new Rect(176,14 + n*40,100,24), materials[resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex].ToString(), textStyle);
        n ++;
        // This row reuses i = 26 for its name and material count, but it draws tileWoodH and sets
        // buildTile to the constant 22 instead of the resource's block.
        if (GUI.Button(new Rect(10,4 + n*40,206,36),string.Empty,blankButtonStyle))
        {
            controllerObj.GetComponent<ControlPlayer>().designType = 1;
            controllerObj.GetComponent<ControlPlayer>().buildTile = 22;
            controllerObj.GetComponent<ControlPlayer>().StartDesigning();
            buildTypeChosen = true;
        }
        GUI.Box(new Rect(12,4 + n*40,36,36),"",boxStyle);
        GUI.DrawTexture(new Rect(12,4 + n*40,64,64),tileWoodH);
        GUI.Label(new Rect(58,14 + n*40,144,24),resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceName, textStyle);
        GUI.Label(new Rect(176,14 + n*40,100,24), materials[resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex].ToString(), textStyle);
        n ++;
        i = 27;
        if (GUI.Button(new Rect(10,4 + n*40,206,36),string.Empty,blankButtonStyle))
        {
            controllerObj.GetComponent<ControlPlayer>().designType = 1;
            controllerObj.GetComponent<ControlPlayer>().buildTile = resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().block;
            controllerObj.GetComponent<ControlPlayer>().StartDesigning();
            buildTypeChosen = true;
        }
        GUI.Box(new Rect(12,4 + n*40,36,36),"",boxStyle);
        GUI.DrawTexture(new Rect(12,4 + n*40,64,64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().tile);
        GUI.Label(new Rect(58,14 + n*40,144,24),resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceName, textStyle);
        GUI.Label(new Rect(176,14 + n*40,100,24), materials[resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex].ToString(), textStyle);
        n ++;
        // Like the row above, this one shows resource 27's name and count with tileWood2H, and it
        // sets buildTile to the constant 27.
        if (GUI.Button(new Rect(10,4 + n*40,206,36),string.Empty,blankButtonStyle))
        {
            controllerObj.GetComponent<ControlPlayer>().designType = 1;
            controllerObj.GetComponent<ControlPlayer>().buildTile = 27;
            controllerObj.GetComponent<ControlPlayer>().StartDesigning();
            buildTypeChosen = true;
        }
        GUI.Box(new Rect(12,4 + n*40,36,36),"",boxStyle);
        GUI.DrawTexture(new Rect(12,4 + n*40,64,64),tileWood2H);
        GUI.Label(new Rect(58,14 + n*40,144,24),resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceName, textStyle);
        GUI.Label(new Rect(176,14 + n*40,100,24), materials[resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex].ToString(), textStyle);
        n ++;
        // Indices 24 to 25, then 30, then 50 to 53 complete the list, after 26 and 27 were shown
        // above.
        for (int j = 24 ; j < 26 ; j++)
        {
            if (GUI.Button(new Rect(10,4 + n*40,206,36),string.Empty,blankButtonStyle))
            {
                controllerObj.GetComponent<ControlPlayer>().designType = 1;
                controllerObj.GetComponent<ControlPlayer>().buildTile = resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().block;
                controllerObj.GetComponent<ControlPlayer>().StartDesigning();
                buildTypeChosen = true;
            }
            GUI.Box(new Rect(12,4 + n*40,36,36),"",boxStyle);
            GUI.DrawTexture(new Rect(12,4 + n*40,64,64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().tile);
            GUI.Label(new Rect(58,14 + n*40,144,24),resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().resourceName, textStyle);
            GUI.Label(new Rect(176,14 + n*40,100,24), materials[resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().resourceIndex].ToString(), textStyle);
            n ++;
        }
        i = 30;
        if (GUI.Button(new Rect(10,4 + n*40,206,36),string.Empty,blankButtonStyle))
        {
            controllerObj.GetComponent<ControlPlayer>().designType = 1;
            controllerObj.GetComponent<ControlPlayer>().buildTile = resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().block;
            controllerObj.GetComponent<ControlPlayer>().StartDesigning();
            buildTypeChosen = true;
        }
        GUI.Box(new Rect(12,4 + n*40,36,36),"",boxStyle);
        GUI.DrawTexture(new Rect(12,4 + n*40,64,64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().tile);
        GUI.Label(new Rect(58,14 + n*40,144,24),resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceName, textStyle);
        GUI.Label(new Rect(176,14 + n*40,100,24), materials[resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex].ToString(), textStyle);
        n ++;
        for (int j = 50 ; j < 54 ; j++)
        {
            if (GUI.Button(new Rect(10,4 + n*40,206,36),string.Empty,blankButtonStyle))
            {
                controllerObj.GetComponent<ControlPlayer>().designType = 1;
                controllerObj.GetComponent<ControlPlayer>().buildTile = resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().block;
                controllerObj.GetComponent<ControlPlayer>().StartDesigning();
                buildTypeChosen = true;
            }
            GUI.Box(new Rect(12,4 + n*40,36,36),"",boxStyle);
            GUI.DrawTexture(new Rect(12,4 + n*40,64,64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().tile);
            GUI.Label(new Rect(58,14 + n*40,144,24),resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().resourceName, textStyle);
            GUI.Label(new Rect(176,14 + n*40,100,24), materials[resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[j].GetComponent<Resource>().resourceIndex].ToString(), textStyle);
            n ++;
        }
        GUI.EndScrollView();
    }

    /// <summary>
    /// Draws the bottom-left log panel: text lines first, then notification lines underneath, all
    /// in one scroll view. Four small buttons in the title bar resize it. The mouse position is
    /// checked against the panel to set mouseInGUI.
    /// </summary>
    public void ChatBox()
    {
        // The frame is anchored to the bottom of the screen, so changing chatBoxHeight moves its
        // top edge up or down while its bottom stays fixed.
        Rect sRect = new Rect(4, Screen.height - chatBoxHeight - 32, chatBoxWidth + 12, chatBoxHeight + 30);
        GUI.Box(sRect, "         Notifications - Right Click to Remove Urgent Notifications", windowStyle);
        Rect m_Position = new Rect(12, Screen.height - chatBoxHeight - 8, chatBoxWidth, chatBoxHeight);
        // Content height is 20 pixels per line across both lists; for example, 10 text lines and 2
        // notifications give 240.
        Rect scrollRect = new Rect(0,0, 400, textLines.Count * 20 + notificationLines.Count * 20);
        // Height changes by 24 once per click; width uses RepeatButton, so it keeps changing by 8
        // on every GUI pass while the button is held.
        if (GUI.Button(new Rect(sRect.xMin + 2, sRect.yMin + 4, 16, 16), string.Empty, blankButtonStyle))
        {
            chatBoxHeight += 24;
        }
        if (GUI.Button(new Rect(sRect.xMin + 23, sRect.yMin + 4, 16, 16), string.Empty, blankButtonStyle))
        {
            chatBoxHeight -= 24;
        }
        if (GUI.RepeatButton(new Rect(sRect.xMin + 43, sRect.yMin + 4, 16, 16), string.Empty, blankButtonStyle))
        {
            chatBoxWidth -= 8;
        }
        if (GUI.RepeatButton(new Rect(sRect.xMin + 63, sRect.yMin + 4, 16, 16), string.Empty, blankButtonStyle))
        {
            chatBoxWidth += 8;
        }
        // The clamps run after the buttons, so a click past a limit is undone in the same pass.
        // Width stays between 552 and Screen.width - 32; the maximum is applied second, so it wins
        // on screens narrower than 584. Height stays between 44 and 300; for example, growing from
        // 284 gives 308, which is cut to 300.
        if (chatBoxWidth < 552)
            chatBoxWidth = 552;
        if (chatBoxWidth > Screen.width - 32)
            chatBoxWidth = Screen.width - 32;
        if (chatBoxHeight > 300)
            chatBoxHeight = 300;
        if (chatBoxHeight < 44)
            chatBoxHeight = 44;
        // arrowButtons is one 128-pixel strip, shifted 24 pixels left of the frame, that draws the
        // icons over the four invisible resize buttons.
        GUI.DrawTexture(new Rect(sRect.xMin - 24, sRect.yMin + 4, 128, 16), arrowButtons);
        chatScrollPosition = GUI.BeginScrollView(m_Position, chatScrollPosition, scrollRect);
        int lineNumber = 0;
        for (int i = 0;i < textLines.Count ; i ++)
        {
            // textLinkObjects runs in parallel with textLines. A line that has a link becomes a
            // button that moves the player to the linked transform; a line without one is a plain
            // label.
            if (textLinkObjects[i] != null)
            {
                if (GUI.Button(new Rect(0, lineNumber*20, chatBoxWidth, 20),textLines[i], textlineStyle))
                {
                    controllerObj.GetComponent<ControlPlayer>().MoveToPosition(textLinkObjects[i].position);
                }
            }
            else
            {
                GUI.Label(new Rect(0, lineNumber*20,chatBoxWidth,20), textLines[i],textlineStyle);
            }
            lineNumber ++;
        }
        // Notifications are always buttons. They follow the text lines, using the same running
        // lineNumber.
        for (int i = 0;i < notificationLines.Count ; i ++)
        {
            if (GUI.Button(new Rect(0, lineNumber*20, chatBoxWidth, 20),notificationLines[i], notificationlineStyle))
            {
                // Event.current.button tells which mouse button fired the click. A left click (0)
                // moves to the linked object if there is one. A right click (1) moves the
                // notification into the plain text log.
                if (Event.current.button == 0 && notificationObjects[i] != null)
                {
                    controllerObj.GetComponent<ControlPlayer>().MoveToPosition(notificationObjects[i].position);
                }
                else if (Event.current.button == 1)
                {
                    // The line is copied into the text log before it is removed from both parallel
                    // notification lists, so the line and its link stay paired. AddTextLine skips
                    // the copy if it equals the last text line.
                    AddTextLine(notificationLines[i], notificationObjects[i],false);
                    notificationLines.RemoveAt(i);
                    notificationObjects.RemoveAt(i);
                }
            }
            lineNumber ++;
        }
        GUI.EndScrollView();
        // The check runs after EndScrollView, so mousePosition is back in screen GUI coordinates
        // and can be compared with sRect. This method only ever sets mouseInGUI to true.
        if (sRect.Contains(Event.current.mousePosition))
        {
            mouseInGUI = true;
        }
    }

    /// <summary>
    /// Appends a line to the text log, or to the notification list when notification is true,
    /// together with its optional link transform, so that each pair of lists stays the same length.
    /// </summary>
    public void AddTextLine(string newLine,Transform linkObject = null,bool notification = false)
    {
         if(notification == false)
        {
            // For the text log, a line is dropped only when it repeats the most recent line, so
            // the same text can appear again after any other line.
            if (textLines.Count > 0)
            {
                if (newLine == textLines[textLines.Count - 1])
                {
                    return;
                }
            }
            textLines.Add(newLine);
            textLinkObjects.Add(linkObject);
        }
        else if (notification == true)
        {
            // For notifications, a line is dropped if it matches any pending notification, so each
            // text appears at most once.
            if (notificationLines.Count > 0)
            {
                for (int i = 0;i < notificationLines.Count ; i ++)
                {
                    if (newLine == notificationLines[i])
                    {
                        return;
                    }
                }
            }
            notificationLines.Add(newLine);
            notificationObjects.Add(linkObject);
        }
        // The scroll position is set far beyond any content height, so the next scroll view opens
        // at the bottom. A duplicate line returns earlier and leaves the scroll position
        // unchanged.
        chatScrollPosition.y = 10000000;
    }

    /// <summary>
    /// Rolls a random offer from buyables (x = resource, y = unit value, z to w = amount range) and
    /// a random payment from sellables (x = resource, y = unit value). When the player holds enough
    /// of the payment resource, it queues the offer for TradeWindow.
    /// </summary>
    public void MerchantTrade(Transform merchantObj,Transform traderObj)
    {
        // Random.Range with ints excludes its maximum, so trades 0 to 15 and payment types 0 to 10
        // can be drawn.
        int chosenTrade = Random.Range(0,16);
        // The rolled trade index is checked against both type lists, and a match ends the call
        // before any experience is awarded.
        if (tradeTypesTaken.Contains(chosenTrade))
        {
            return;
        }
        if (tradeTypesGiven.Contains(chosenTrade))
        {
            return;
        }
        int typeGiven = (int)buyables[chosenTrade].x;
        // Truncating a float drawn between z and w + 1 gives whole amounts from z to w.
        int amountGiven = (int)Random.Range(buyables[chosenTrade].z, buyables[chosenTrade].w+1);
        int typeTaken = Random.Range(0,11);
        // Integer division sets the payment. For example, unit value 5 times 3 units gives 15, and
        // a payment value of 4 gives 15 / 4 = 3 units.
        int valueGiven = (int)buyables[chosenTrade].y * amountGiven;
        int amountTaken = valueGiven / (int)sellables[typeTaken].y;
        // If the offered and the requested resource resolve to the same object, the roll is
        // abandoned.
        if (resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[typeGiven] == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[(int)sellables[typeTaken].x])
        {
            return;
        }
        // Whenever the division rounds down to zero, the offer grows one unit at a time until the
        // payment is at least 1. For example, 15 / 20 = 0, so the amount rises to 4, giving 20 /
        // 20 = 1.
        while (amountTaken == 0)
        {
            amountGiven ++;
            valueGiven = (int)buyables[chosenTrade].y * amountGiven;
            amountTaken = valueGiven / (int)sellables[typeTaken].y;
        }
        Debug.Log(valueGiven);
        Debug.Log("trying to trade " + amountTaken + " " + sellables[typeTaken].x + " for " + amountGiven + " " + typeGiven);
        // The player must hold strictly more than the payment. The "Given" lists record what the
        // player pays, and the "Taken" lists record what the merchant hands over.
        if (materials[(int)sellables[typeTaken].x] > amountTaken)
        {
            tradeTypesGiven.Add((int)sellables[typeTaken].x);
            tradeAmountsGiven.Add(amountTaken);
            tradeTypesTaken.Add(typeGiven);
            tradeAmountsTaken.Add(amountGiven);
            tradeWindow = true;
        }
        // The trader gains 100 experience whenever the early returns are passed, whether or not an
        // offer was queued.
        traderObj.GetComponent<UnitController>().GainEXP(100);
    }

    /// <summary>
    /// Shows the most recent queued trade, pausing the game while the dialog is open. Both buttons
    /// close it, and only Accept moves resources.
    /// </summary>
    public void TradeWindow()
    {
        // Because timeScale is 0 after the first pass, the pause message is logged once and not on
        // every redraw.
        if (Time.timeScale != 0)
        {
            AddTextLine("Game paused.", null, false);
            Time.timeScale = 0;
        }
        Rect m_Position = new Rect(Screen.width/2-282,182-10,574,182);
        GUI.Box(m_Position, "The following trade has been negotiated:",windowStyle);
        GUI.DrawTexture(new Rect(m_Position.xMin, m_Position.yMin - 42, 128, 256), merchantTexure);
        GUI.DrawTexture(new Rect(m_Position.xMax -128, m_Position.yMin - 42, 128, 256), traderTexture);
        // Every value shown comes from the last element of the trade lists, so at least one trade
        // must be queued before this runs.
        GUI.Label(new Rect(m_Position.xMin + 110, m_Position.yMin + 30, m_Position.width - 220,48), "The merchant is willing to give you " + tradeAmountsTaken[tradeAmountsTaken.Count-1] + " " + resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[tradeTypesTaken[tradeTypesTaken.Count-1]].GetComponent<Resource>().resourceName + " in exchange for " + tradeAmountsGiven[tradeAmountsGiven.Count-1] + " " + resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[tradeTypesGiven[tradeTypesGiven.Count-1]].GetComponent<Resource>().resourceName + ".", centeredTextStyle);
        GUI.DrawTexture(new Rect(m_Position.xMin + 130, m_Position.yMin+78,64,64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[tradeTypesTaken[tradeTypesTaken.Count-1]].GetComponent<Resource>().tile);
        GUI.Label(new Rect(m_Position.xMin + 176, m_Position.yMin+90,120,24),tradeAmountsTaken[tradeAmountsTaken.Count-1] + " " + resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[tradeTypesTaken[tradeTypesTaken.Count-1]].GetComponent<Resource>().resourceName,textStyle);
        // The counts in parentheses come from ResourceManager.materials, indexed by resource type,
        // which is a different source from the materials field used in the pickers.
        GUI.Label(new Rect(m_Position.xMin + 176+20, m_Position.yMin+90+24,100,24), "(" + resourceMgrObj.GetComponent<ResourceManager>().materials[tradeTypesTaken[tradeTypesTaken.Count-1]] + ")",textStyle);
        GUI.DrawTexture(new Rect(m_Position.xMax - 130-38, m_Position.yMin+78,64,64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[tradeTypesGiven[tradeTypesGiven.Count-1]].GetComponent<Resource>().tile);
        GUI.Label(new Rect(m_Position.xMin + 268, m_Position.yMin+90,130,24),tradeAmountsGiven[tradeAmountsGiven.Count-1] + " " + resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[tradeTypesGiven[tradeTypesGiven.Count-1]].GetComponent<Resource>().resourceName,rightTextStyle);
        GUI.Label(new Rect(m_Position.xMin + 268-20, m_Position.yMin+90+24,130,24), "(" + resourceMgrObj.GetComponent<ResourceManager>().materials[tradeTypesGiven[tradeTypesGiven.Count-1]] + ")",rightTextStyle);
        if (GUI.Button(new Rect(m_Position.xMin + 154, m_Position.yMax-34,124,24), "Accept",buttonStyle))
        {
            tradeWindow = false;
            // The received resource is added before the payment is reduced. The trade lists are
            // not cleared here or on Decline, so they grow by one entry for each queued trade.
            resourceMgrObj.GetComponent<ResourceManager>().AddResource(tradeTypesTaken[tradeTypesTaken.Count-1], tradeAmountsTaken[tradeAmountsTaken.Count-1]);
            resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(tradeTypesGiven[tradeTypesGiven.Count-1], tradeAmountsGiven[tradeAmountsGiven.Count-1],true);
            AddTextLine("Game resumed.", null, false);
            Time.timeScale = 1;
        }
            // Decline and Accept both set timeScale back to 1, whatever it was before the dialog
            // paused the game.
            if (GUI.Button(new Rect(m_Position.xMax - 154 - 124, m_Position.yMax - 34,124,24), "Decline",buttonStyle))
            {
                tradeWindow = false;
                AddTextLine("Game resumed.", null, false);
                Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Records the clicked tree and the click position for later use.
    /// </summary>
    public void TreeMenu(Transform tree,int x, int y)
    {
        clickX = x;
        // Screen coordinates start at the bottom-left while GUI coordinates start at the top-left,
        // so y is flipped with Screen.height - y.
        clickY = Screen.height - y;
        treeObj = tree;
    }

    #endregion
}
