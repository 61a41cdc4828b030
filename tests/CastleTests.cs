/*
 * Drives the castle screen through the game's own button messages and pointer handlers, then
 * checks the world, the menus and the saved prefs after each step. Tests give items by raising
 * their counts and open the castle menu by its menu code. They place objects through whatever
 * Manager.get returns, then read the selection back from it. Several tests call Restart after the
 * game has saved, to check that objects and pets come back from the same prefs file.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class CastleTests : GameTest
{
    /// <summary>
    /// Path prefix of the castle menu's widgets; the tests append item, view and floor names to it.
    /// </summary>
    const string C = "Canvas/Menus/Castle/";
    /// <summary>
    /// The Hut's ground floor in the world, which is the castle active on a fresh start.
    /// </summary>
    const string F = "World/Castles/Hut/Floor0";
    SecurePrefs P => SecurePrefs.instance;
    /// <summary>
    /// The tests place objects through this editor. After travel it is the map's, so Place also
    /// works on the forest map.
    /// </summary>
    Manager Editor => Manager.get();

    /// <summary>
    /// Names the scene's items before the lookup, as Find in the base does. GameObject.Find returns
    /// only active objects, so false means missing or hidden.
    /// </summary>
    static bool On(string path)
    {
        GameScene.NameItems();
        return GameObject.Find(path) != null;
    }

    /// <summary>
    /// Adds one to the count of each name given. A repeated name is owned twice, so Own("Bench",
    /// "Bench") gives a count of 2.
    /// </summary>
    static void Own(params string[] items)
    {
        foreach (var n in items) ItemsAttrs.get(n).count++;
    }

    void Open()
    {
        // The menu code "1,0,0" is what takes these tests to the castle menu. The two frames let
        // its lists fill before anything reads them.
        Press("Managers/Menu", "goDirect", "1,0,0");
        Frames(2);
    }

    /// <summary>
    /// Placing selects the new object, so the selection read right after the press is the object
    /// just placed.
    /// </summary>
    TileObject Place(string item)
    {
        Press(Engine.PathOf(Editor.gameObject), "place", item);
        return Editor.getSelect();
    }

    // A pointer event on the castle view, as the player's finger gives it.
    void Pointer(string method, Vector2 v)
    {
        // The same vector fills position, delta and scrollDelta, so one helper serves clicks,
        // drags and scrolls alike.
        var e = new PointerEventData(null) { position = v, delta = v, scrollDelta = v };
        // Looks the handler up by name on CastleScreenManager and invokes it with the event, as
        // the event system would.
        typeof(CastleScreenManager).GetMethod(method).Invoke(Find<CastleScreenManager>("Canvas/Menus/Castle"), new object[] { e });
    }

    /// <summary>
    /// Gives the name an object has in the hierarchy: its item name, then @, then its grid
    /// coordinates i,j.
    /// </summary>
    static string At(TileObject o) => o.name + "@" + o.i + "," + o.j;

    [Fact]
    public void ObjectsArePlacedSelectedMovedAndTakenBackAndComeBackOnTheNextStart()
    {
        // Two benches, so the quantity goes 2, then 1, then the entry disappears.
        Own("Bench", "Bench");
        Open();
        Assert.Equal("2", TextAt(C + "View/ItemsView/Items/Bench/QuantityText"));
        var a = Place("Bench");
        Frames(1);
        Assert.Equal("1", TextAt(C + "View/ItemsView/Items/Bench/QuantityText"));
        Assert.Equal("Bench", TextAt(F + "/Objects/" + At(a) + "/Label"));
        var b = Place("Bench");
        Frames(1);
        // Once the count reaches 0 the item's entry is no longer active in the list.
        Assert.False(On(C + "View/ItemsView/Items/Bench"));
        Assert.Equal(b, Editor.getSelect());

        // A click at an object's world position selects it, and the selection is marked with a
        // blue _OverColor on its first rotation's sprite.
        Pointer("OnPointerClick", a.transform.position);
        Assert.Equal(a, Editor.getSelect());
        Assert.Equal(Color.blue, a.rotations[0].o.GetComponentInChildren<SpriteRenderer>().material.GetColor("_OverColor"));
        var (i, j) = (a.i, a.j);
        // Stepping with argument 2 is expected to add one to i and leave j alone. The object is
        // then renamed to its new coordinates.
        Press(F, "step", 2);
        Assert.Equal((i + 1, j), (a.i, a.j));
        Assert.True(On(F + "/Objects/" + At(a)));
        // Removing the selected object returns it to the stock and saves the floor, which then
        // holds only the second bench.
        Press(F, "remove");
        Assert.Equal(1, ItemsAttrs.get("Bench").count);
        Assert.Equal(1, P.getInt("hut_f0.n="));
        Assert.Equal("Bench", P.getString("hut_f0,0.name="));

        // Quitting saves. The restart reads the same prefs file, so the bench left on the floor
        // comes back.
        Restart();
        Open();
        Assert.Equal("Bench", TextAt(F + "/Objects/" + At(b) + "/Label"));
        Assert.Equal("1", TextAt(C + "View/ItemsView/Items/Bench/QuantityText"));
    }

    [Fact]
    public void AnObjectGoesOnlyWhereItFitsAndBuildsOverWhatMayBeBuiltOver()
    {
        // Three objects go on the floor. EmptyTile is held back to test building over something.
        Own("Bench", "Bench", "Statue", "EmptyTile");
        Open();
        // The floor carries its own Manager. Calling move and setSelect on it bypasses the menu
        // buttons.
        var m = Find<Manager>(F);
        var a = Place("Bench");
        var b = Place("Bench");
        var s = Place("Statue");
        // This moves the statue, selected last, to the corner (0,0). The loop below then tries to
        // push the bench onto it.
        m.move(0, 0);
        m.setSelect(a);
        // Off the grid, onto bare ground (the corner), onto another object: it stays.
        foreach (var (i, j) in new[] { (-1, 0), (3, 3), (0, 1), (0, 0) })
        {
            var (i0, j0) = (a.i, a.j);
            m.move(i, j);
            Assert.Equal((i0, j0), (a.i, a.j));
        }
        // A free cell that fits, so this move goes through.
        m.move(3, 2);
        Assert.Equal((3, 2), (a.i, a.j));
        m.setSelect(s);
        // Rotating switches which child view is shown: rotation 1 activates rotations[1] and hides
        // rotations[0].
        m.rotate();
        Assert.Equal(1, s.rotation);
        Assert.True(s.rotations[1].o.gameObject.activeSelf && !s.rotations[0].o.gameObject.activeSelf);

        // An object of a higher priority is built over, and it is gone.
        ItemsAttrs.get("EmptyTile").o.GetComponent<TileObject>().priority = 1;
        // The priority was set on the item's prefab before placing, so the placed tile carries it.
        var e = Place("EmptyTile");
        m.setSelect(b);
        m.move(e.i, e.j);
        // The frame lets the built-over tile's destruction land. Unity's overloaded == makes a
        // destroyed object compare equal to null.
        Frames(1);
        Assert.Equal((e.i, e.j), (b.i, b.j));
        Assert.True(e == null);

        // Nearer objects are drawn over farther ones.
        m.move(2, 0);
        m.setSelect(a);
        m.move(1, 0);
        Frames(1);
        int Order(TileObject o) => o.rotations[o.rotation].o.GetComponentInChildren<SpriteRenderer>().sortingOrder;
        // With b at (2,0), a at i=1 gets the higher sortingOrder. At i=3 it gets a lower one, so a
        // smaller i draws on top.
        Assert.True(Order(a) > Order(b));
        m.move(3, 0);
        Frames(1);
        Assert.True(Order(a) < Order(b));
        // Nothing is placed of an item not owned.
        Press(F, "place", "Crown");
        // Only a, b and the statue remain, because the EmptyTile was built over and the unowned
        // Crown added nothing.
        Assert.Equal(3, Find<TileMapLayer>(F + "/Objects").getObjects().Count);
    }

    [Fact]
    public void TabsFloorsAndTheActiveCastleAreChosenAndTheCameraFollowsTheFinger()
    {
        Open();
        // With nothing owned the items view stays hidden. One owned bench and a frame bring it
        // back.
        Assert.False(On(C + "View/ItemsView"));
        Own("Bench");
        Frames(1);
        // The Hut has only a ground floor, so there is no Floor1 button.
        Assert.True(On(C + "View/ItemsView") && On("World/Castles/Hut/Floor0") && !On(C + "Floors/Floor1"));
        Press("Canvas/Menus/Castle", "showCastles");
        Frames(2);
        Assert.True(On(C + "View/CastlesView/Castles/Hut") && !On(C + "View/CastlesView/Castles/Tower"));
        // Making the castles available and running a frame is what lists them in the castles view.
        CastleAttrs.get("Tower").avalible = true;
        CastleAttrs.get("Fortress").avalible = true;
        Frames(1);
        Press(C + "View/CastlesView/Castles/Tower", "select");
        Frames(1);
        // Choosing the Tower stores its index, 1, as the active castle and swaps the world's
        // castle.
        Assert.Equal(1, P.getInt("actualCastle"));
        Assert.True(On("World/Castles/Tower/Floor0") && !On("World/Castles/Hut"));
        // The Tower offers Floor1 but neither Floor2 nor Underground. The Fortress below does
        // offer Underground.
        Assert.True(On(C + "Floors/Floor1") && !On(C + "Floors/Floor2") && !On(C + "Floors/Underground"));
        Press("Canvas/Menus/Castle", "setFloor", 1);
        Assert.True(On("World/Castles/Tower/Floor1") && !On("World/Castles/Tower/Floor0"));
        // The floor buttons mark the chosen floor through their selectedView.
        Assert.True(Find<SelectButton>(C + "Floors/Floor1").selectedView.activeSelf);
        Assert.False(Find<SelectButton>(C + "Floors/Floor0").selectedView.activeSelf);
        Press(C + "View/CastlesView/Castles/Fortress", "select");
        Frames(1);
        Assert.True(On(C + "Floors/Underground") && On("World/Castles/Fortress/Floor0"));
        Press("Canvas/Menus/Castle", "setFloor", -1);
        Assert.True(On("World/Castles/Fortress/Underground"));

        var cam = Camera.main.transform.position;
        // Begin (5,0) and drag (5,5) sum to (10,5). The camera ends that far back from where it
        // was, so the begin event's vector moves it too.
        Pointer("OnBeginDrag", new Vector2(5, 0));
        Pointer("OnDrag", new Vector2(5, 5));
        Assert.Equal(cam - new Vector3(10, 5), Camera.main.transform.position);
        Pointer("OnScroll", new Vector2(0, 9));
        // A scroll of (0,9) is expected to leave the orthographic size at 2.5.
        Assert.Equal(2.5f, Camera.main.orthographicSize);
        // The click that ends a drag selects nothing.
        Own("Bench");
        var o = Place("Bench");
        Editor.setSelect(null);
        // The drag begun above has not ended yet, so this click selects nothing.
        Pointer("OnPointerClick", o.transform.position);
        Assert.Null(Editor.getSelect());
        // Ending the drag lets the next click at the same spot select the bench.
        Pointer("OnEndDrag", Vector2.zero);
        Pointer("OnPointerClick", o.transform.position);
        Assert.Equal(o, Editor.getSelect());
    }

    [Fact]
    public void PetsGoIntoTheActiveCastlesPortWhileItHasRoomAndComeBack()
    {
        // One of each pet is owned. The Hut's port takes the first and refuses the second.
        Own("Dragonling", "Griffin");
        Open();
        const string L = C + "View/Pets/";
        Press(L + "Dragonling", "add");
        Frames(1);
        // An added pet is spawned as a clone under the castle's Pets, and its count drops to 0.
        Assert.Equal("Dragonling", TextAt("World/Castles/Hut/Pets/Dragonling(Clone)/Label"));
        Assert.Equal(0, ItemsAttrs.get("Dragonling").count);
        Assert.True(On(L + "Dragonling/RemoveButton") && !On(L + "Dragonling/AddButton"));
        Press(L + "Griffin", "add");
        // The refusal shows the pets_limit message and leaves the Griffin's count at 1.
        Assert.Equal("pets_limit", TextAt("Canvas/Msg/Screen/Text"));
        Assert.Equal(1, ItemsAttrs.get("Griffin").count);
        // Adding saves the port at once, under the Hut's pets keys.
        Assert.Equal("Dragonling", P.getString("hut_pets,0.name="));

        Restart();
        Open();
        Assert.True(On("World/Castles/Hut/Pets/Dragonling(Clone)"));
        Press(L + "Dragonling", "remove");
        Frames(1);
        Assert.False(On("World/Castles/Hut/Pets/Dragonling(Clone)"));
        Assert.Equal(1, ItemsAttrs.get("Dragonling").count);
        // Removing returns the pet to the stock and saves a port holding 0 pets.
        Assert.Equal(0, P.getInt("hut_pets.n="));

        // A castle without a port still counts the pets.
        Globals.castles.get().dragonport = null;
        Own("Griffin");
        Frames(1);
        // With no port, owning one more Griffin still lifts its shown quantity to 2. No remove
        // button appears, as nothing can sit in a port.
        Assert.Equal("2", TextAt(L + "Griffin/QuantityView/QuantityText"));
        Assert.False(On(L + "Griffin/RemoveButton"));
    }

    [Fact]
    public void StarsCountWhatIsOwnedPlacedAndTheCastles()
    {
        var d = DataProcess.instance;
        // A fresh game counts 1 star.
        Assert.Equal(1, d.countStars());
        Own("Bench", "Banner", "EmptyTile", "HuntCabin");
        // Owning these four items adds 11 stars, so the total is 1 + 3 + 8.
        Assert.Equal(1 + 3 + 8, d.countStars());
        Open();
        Place("Bench");
        Stars.instance.rank = 5;
        // Rank 5 lets the travel to the Forest pass, and Place then puts the cabin on the map.
        Press("Managers/Menu", "goDirect", "4,0,0");
        Press("Canvas/Menus/Maps/Maps/Forest", "go");
        Place("HuntCabin");
        // Placing on the castle floor or on the map leaves the count at 12.
        Assert.Equal(1 + 3 + 8, d.countStars());
        CastleAttrs.get("Tower").avalible = true;
        // Making the Tower available adds 50 stars.
        Assert.Equal(1 + 3 + 8 + 50, d.countStars());
    }
}
