using TMPro;
using UnityEngine;
using static Make;

// App/Menu: the login box and the main menu
static class Menu
{
    public static void Layout()
    {
        GameObject cam = Obj("Main Camera", null, 0, 0, -10);
        cam.tag = "MainCamera";
        cam.Add<Camera>();

        GameObject menuObject = Obj("Menu");
        GameObject mainMenu = Obj("Main Menu", menuObject).Hide();
        GameObject title = Text("Title", mainMenu, "FractioQuest", 0, 6);
        Sprite("Fade", title, 0, 0, 1).Size(32, 18);
        string[] buttons = { "Play", "World View", "Settings", "Journal", "Log Out", "Quit" };
        string[] functions = { "Play", "OpenWorldView", "OpenSettings", "Journal", "LogOut", "Quit" };
        for (int i = 0; i < buttons.Length; i++)
        {
            GameObject button = Button(buttons[i], mainMenu, 0, 3 - 2 * i, functions[i], menuObject).Size(5, 1.4f);
            Text("Label", button, buttons[i], 0, 0, -0.1f);
        }
        GenericMenus journal = mainMenu.transform.GetChild(4).GetComponent<GenericMenus>();
        journal.myReason = new TextRef { line = 1 };
        GameObject blimp = Sprite("Blimp", menuObject, -20, 5, 1);
        GameObject searchLight = Sprite("Searchlight", menuObject, 10, -8, 1);
        menuObject.Add<MainMenuManager>(m =>
        {
            m.menu = mainMenu.transform;
            m.journals = journal;
            m.blimps = new[] { blimp.transform };
            m.searchLights = new[] { searchLight.transform };
            m.min = new Vector2(-20, 2);
            m.max = new Vector2(20, 7);
            m.speed = new Vector2(20, 30);
        });

        GameObject login = Obj("Login");
        GameObject box = Sprite("Box", login).Size(1, 1);
        GameObject[] fields = new GameObject[2];
        string[] names = { "Username", "Password" };
        for (int i = 0; i < 2; i++)
        {
            fields[i] = Text(names[i], box, names[i], 0, 1.5f - 2 * i, -1);
            fields[i].Add<BoxCollider>(c => c.size = new Vector3(8, 1.2f, 1));
            fields[i].Add<GenericMenus>(m => { m.function = "InputField"; m.scriptContainer = login; m.values = new[] { names[i] }; });
        }
        GameObject loginButton = Button("Login Button", login, 0, -3, "Login", login).Size(4, 1.2f);
        Text("Label", loginButton, "Login", 0, 0, -0.1f);
        GameObject issueBox = Sprite("Issue Box", login, 0, 0, -3).Size(0, 0);
        Text("Text", issueBox, "", 0, 0.5f, -0.1f);
        Button("Close", issueBox, 0, -1.5f, "Close", login);
        GameObject backdrop = Sprite("Backdrop", login, 0, 0, -2).Size(32, 18);
        backdrop.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        GameObject spinner = Sprite("Spinner", login, 0, 0, -4).Size(0, 0);
        Sprite("Ring", spinner);
        Sprite("Shine", spinner);
        Sprite("Spin", spinner);
        GameObject cancel = Button("Cancel", login, 0, -4, "CancelLogin", login).Size(0, 0);
        cancel.transform.localPosition = new Vector3(0, -4, -5);
        GameObject blocker = Sprite("Blocker", login, 0, 0, -3.5f).Size(32, 18);
        blocker.Add<BoxCollider>(c => c.enabled = false);
        login.Add<LoginManager>(l =>
        {
            l.inputFields = new[] { fields[0].GetComponent<TextMeshPro>(), fields[1].GetComponent<TextMeshPro>() };
            l.menu = menuObject.GetComponent<MainMenuManager>();
            l.issueBox = issueBox.transform;
            l.backdrop = backdrop.GetComponent<SpriteRenderer>();
            l.spinnerItems = new[] { spinner.transform, cancel.transform, blocker.transform };
        });
    }
}
