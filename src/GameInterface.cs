/*
 * Gives a developer text field that either spawns the typed item at the mouse or loads the typed
 * level, and lets the arrow keys step to neighbouring levels named name-x-y with zero-padded
 * numbers. Update toggles the static visible flag with F10; OnGUI draws the field, handles Enter
 * and, once swapTicks passes 10, calls swapLevel, which rewrites x and y through modify.
 */
using UnityEngine;
using System;

// 游戏界面类，处理游戏内的开发者界面和关卡切换等功能
public class GameInterface : MonoBehaviour
{
    public static bool visible = false; // 界面是否可见
    public static GameInterface current = null; // 当前游戏实例
    private int swapTicks; // 切换计时器
    public string level = "elvel"; // 当前关卡名称

    public GameInterface()
    {
        GameInterface.current = this; // 设置当前实例
    }

    public void Start()
    {
    }
    
    public void FixedUpdate()
    {
    }

    public void Update()
    {
        if (KeyboardTools.GetDeveloperKeyDown(KeyCode.F10)) // 按下F10键
        {
            GameInterface.visible = !GameInterface.visible; // 切换界面可见性
        }
        UITools.detectMouseOver(); // 检测鼠标悬停
    }

    private void OnGUI()
    {
        if (!KeyboardTools.developerKeysEnabled) // 如果开发者键未启用
        {
            return; // 直接返回
        }

        // Both branches draw the same field and write back to level; when hidden, y =
        // Screen.height + 50 puts it below the screen edge.
        if (GameInterface.visible) // 如果界面可见
        {
            level = GUI.TextArea(new Rect(Screen.width - 250, Screen.height - 30, 200, 20), level); // 在屏幕底部显示文本输入区
        }
        else
        {
            level = GUI.TextArea(new Rect(Screen.width - 250, Screen.height + 50, 200, 20), level); // 在屏幕外显示文本输入区
        }

        // Counts OnGUI calls, not frames, as Unity may call OnGUI several times a frame; swapLevel
        // resets it, so swaps need more than 10 calls between them.
        swapTicks++; // 增加切换计时器

        // Enter in the text area adds a newline, which marks a submitted name: "rock" + Enter
        // spawns a rock at the mouse if ResourcesTools.Load finds it, otherwise tries the level
        // "rock".
        if (level.Contains("\n")) // 如果当前关卡文本中包含换行符
        {
            level = level.Replace("\n", string.Empty); // 移除换行符

            if (ResourcesTools.Load(level) != null) // 如果Resources中存在该物品
            {
                Item.CreateItem(level, MouseTools.gameMousePosition().x, MouseTools.gameMousePosition().y); // 在鼠标位置创建物品
            }
            else
            {
                GameDebug.ghettoStackPush( "GUISwitch" ); // 推送调试栈
                Player.current.SwitchToLevel(level, true); // 切换到指定关卡
                GameDebug.ghettoStackPop(); // 弹出调试栈
            }
        }

        if (swapTicks > 10) // 如果切换计时器超过阈值
        {

            if (KeyboardTools.GetDeveloperKeyDown(KeyCode.UpArrow)) // 按下上箭头键
            {
                this.swapLevel(0, -1); // 向上切换
            }

            if (KeyboardTools.GetDeveloperKeyDown(KeyCode.DownArrow)) // 按下下箭头键
            {
                this.swapLevel(0, 1); // 向下切换
            }

            if (KeyboardTools.GetDeveloperKeyDown(KeyCode.RightArrow)) // 按下右箭头键
            {
                this.swapLevel(1, 0); // 向右切换
            }

            if (KeyboardTools.GetDeveloperKeyDown(KeyCode.LeftArrow)) // 按下左箭头键
            {
                this.swapLevel(-1, 0); // 向左切换
            }
        }
    }

    /// <summary>
    /// Example: ("cave-004-010", 1, -1) gives "cave-005-009". Fewer than three dash-separated parts
    /// returns the name unchanged; parts after the third are dropped.
    /// </summary>
    public static string modifyLevel(string level, int xoff, int yoff)
    {
        var levelSplit = level.Split("-".ToCharArray()); // 分割关卡字符串
        if( levelSplit.Length<3 ){ // 如果分割后的数组长度小于3
			return level; // 返回原始关卡名称
		}
		    
        levelSplit[1] = GameInterface.modify(levelSplit[1], xoff); // 修改X坐标部分
        levelSplit[2] = GameInterface.modify(levelSplit[2], yoff); // 修改Y坐标部分
        return levelSplit[0] + "-" + levelSplit[1] + "-" + levelSplit[2]; // 重新组合为新的关卡名格式
    }

    /// <summary>
    /// Starts from Level.current.name, not the typed text. Bad names or coordinates throw inside
    /// the try and are only logged, and no switch happens unless BlockBehaviour.levelExists accepts
    /// the target.
    /// </summary>
    public void swapLevel(int xoff, int yoff)
    {
        try{
            Debug.Log( "设法交换关卡！" ); // 输出调试信息

            this.swapTicks = 0; // 重置切换计时器

            level = Level.current.name; // 获取当前关卡名称

            var levelSplit = level.Split("-".ToCharArray()); // 分割关卡字符串

            levelSplit[1] = GameInterface.modify(levelSplit[1], xoff); // 修改X坐标部分
            levelSplit[2] = GameInterface.modify(levelSplit[2], yoff); // 修改Y坐标部分

            var newLevel = levelSplit[0] + "-" + levelSplit[1] + "-" + levelSplit[2]; // 构建新关卡名称

            Debug.Log( "尝试切换到：" + newLevel ); // 输出目标关卡名称

            if( BlockBehaviour.levelExists(newLevel) ){ // 如果目标关卡存在
                GameDebug.ghettoStackPush( "GameInterfaceKeys" ); // 推送调试栈
                Player.current.SwitchToLevel(newLevel, false); // 切换到新关卡
                GameDebug.ghettoStackPop(); // 弹出调试栈
                
                level = newLevel; // 更新当前关卡名称
            }
        
        }catch (Exception e){
            Debug.Log( "交换关卡异常：" + e.ToString() ); // 捕获并输出异常信息
        }
    }

    /// <summary>
    /// Adds amount and left-pads to at least three characters: "009" + 1 gives "010"; "999" + 1
    /// gives "1000". A non-numeric part makes int.Parse throw.
    /// </summary>
    public static string modify(string str, int amount)
    {
        var coordinate = int.Parse(str); // 解析坐标值
        coordinate += amount; // 增加或减少坐标值
        var coordinateText = coordinate.ToString(); // 转换回字符串
        for (; coordinateText.Length < 3; coordinateText = "0" + coordinateText) // 确保字符串长度至少为3位
        {
        }

        return coordinateText; // 返回修改后的坐标字符串
    }
}
