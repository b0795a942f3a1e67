/*
 * Exercises the visitor and signed-in pages of the running site: sign-up and sign-in, services,
 * posts, contact messages, profile, accounts, withdrawals and transfers between friends. Users
 * come from Site.SignedIn, each with its own cookie client. Money is put in through the
 * AdminControl deposit page by a client that never signs in. Account numbers are read from the
 * confirmation text shown when an account is opened, and other ids from links on listing pages.
 */
using Xunit;

namespace Web_Practice5_Template.Tests;

public class HomeTests
{
    [Fact]
    public void HomePageAnswers()
    {
        // The default route sends "/" to Home's Index.
        Assert.Contains("<title>UBL-Home</title>", new Site().Get("/"));
    }

    [Fact]
    public void ServicesListNewestFirstAndCommentShowsOnItsService()
    {
        var admin = new Site();
        // Both services upload a file named card.png. The pictures checked below must still have
        // different addresses, and the Lockers file must keep its text after Cards is added, so
        // the stored name is not the uploaded name alone.
        admin.Post("/AdminControl/AddNewService", "name", "Lockers", "description", "Safe lockers", "@picture", "card.png");
        admin.Post("/AdminControl/AddNewService", "name", "Cards", "description", "Debit cards", "@picture", "card.png");
        var services = admin.Get("/Home/Services");
        // Cards was added second and must come first, so the list runs newest first.
        Assert.True(services.IndexOf("Cards") < services.IndexOf("Lockers"));

        var user = Site.SignedIn("sana");
        var page = user.Post("/Home/Comment/" + Site.Id(services, "/Home/DisplayService/", "Cards"), "comment", "Great cards");
        Assert.Contains("Debit cards", page);
        // Posting a comment returns the service's page, where each comment shows as "User <id>:
        // <text>".
        Assert.Contains("User " + user.UserId + ": Great cards", page);
        var lockers = admin.Get("/Home/DisplayService/" + Site.Id(services, "/Home/DisplayService/", "Lockers"));
        Assert.NotEqual(Site.Picture(lockers, "ServiceFiles"), Site.Picture(page, "ServiceFiles"));
        Assert.Equal(Site.Upload, admin.Get(Site.Picture(lockers, "ServiceFiles")));
    }

    [Fact]
    public void PostIsMadeListedAndCommented()
    {
        var user = Site.SignedIn("omar");
        Assert.Contains("/Home/MakeAPost", user.Get("/Home/Post"));
        var posts = user.Post("/Home/MakeAPost", "title", "Omar's trip", "description", "Went north", "@file", "trip.png");
        var page = user.Post("/Home/PostComment/" + Site.Id(posts, "/Home/DisplayPost/", "Omar&#39;s trip"), "comment", "Nice trip");
        Assert.Contains("Went north", page);
        Assert.Contains("Nice trip", page);
        // The post's picture is stored under PostFiles and served back exactly as uploaded.
        Assert.Equal(Site.Upload, user.Get(Site.Picture(page, "PostFiles")));
    }

    [Fact]
    public void ContactMessageReachesAdminInbox()
    {
        var visitor = new Site();
        Assert.Contains("/Home/ContactUs", visitor.Get("/Home/Contact"));
        // The attachment is named cv.aspx, and the check below expects its plain text back, so the
        // file is not run as a page.
        Assert.Contains("Your message has been sent.", visitor.Post("/Home/ContactUs", "name", "Ali", "email", "ali@ubl.test", "message", "Call me", "@file", "cv.aspx"));
        visitor.Post("/Home/AddNewUser", "fname", "Site", "lname", "Admin", "email", "admin@ubl.test", "uname", "admin", "password", "pw");
        var inbox = visitor.Post("/Home/Login", "email", "admin@ubl.test", "password", "pw");
        Assert.Contains("Ali (ali@ubl.test): Call me <a href=\"/ContactFiles/", inbox);
        Assert.Equal(Site.Upload, visitor.Get(Site.Picture(inbox, "ContactFiles")));
        Assert.Contains("/AdminControl/Index", inbox);
    }

    [Fact]
    public void SignUpRefusesTakenEmailOrUserName()
    {
        var site = new Site();
        Assert.Contains("You Are Successfully Signed Up.", site.Post("/Home/AddNewUser", "fname", "Zara", "lname", "Ali", "email", "zara@ubl.test", "uname", "zara", "password", "pw"));
        Assert.Contains("User already Exists.", site.Post("/Home/AddNewUser", "fname", "Z", "lname", "A", "email", "ZARA@ubl.test", "uname", "zara2", "password", "pw"));
        Assert.Contains("User already Exists.", site.Post("/Home/AddNewUser", "fname", "Z", "lname", "A", "email", "zara2@ubl.test", "uname", "zara", "password", "pw"));
        // A taken email alone is enough for checkAvailablity to report a clash, even with an
        // unused user name.
        Assert.Equal("Already Exists.", site.Get("/Home/checkAvailablity?email=zara@ubl.test&username=x"));
        Assert.Equal("Valid", site.Get("/Home/checkAvailablity?email=nobody@ubl.test&username=nobody"));
        // isAlreadyAvailable answers "true" when the user name is taken and "false" when both are
        // free.
        Assert.Equal("true", site.Get("/Home/isAlreadyAvailable?email=x&uname=zara"));
        Assert.Equal("false", site.Get("/Home/isAlreadyAvailable?email=nobody@ubl.test&uname=nobody"));
    }

    [Fact]
    public void SignInWithWrongPasswordGoesBackToFormsAndLogoutSignsOut()
    {
        var user = Site.SignedIn("bilal");
        // A wrong password sends the client back to the forms page; Logout then shows its own
        // message.
        Assert.Contains("<title>UBL-SignUp/SignIn</title>", user.Post("/Home/Login", "email", "bilal@ubl.test", "password", "wrong"));
        Assert.Contains("You are loged out.", user.Get("/Home/Logout"));
    }

    [Fact]
    public void ProfilePictureAndInfoChange()
    {
        var user = Site.SignedIn("hina");
        Assert.Contains("/Home/ChangePicture", user.Get("/Home/ChangeProfile"));
        var picture = Site.Picture(user.Post("/Home/ChangePicture", "@file", "hina.png"), "ProfileImages");
        Assert.Equal(Site.Upload, user.Get(picture));
        var other = Site.SignedIn("huma");
        // The form names huma's Id, yet the edit lands on hina, the signed-in user, while huma
        // keeps the name she signed up with. The empty file part leaves hina's new picture in
        // place.
        user.Post("/Home/SaveProfileInfo", "Id", other.UserId.ToString(), "fname", "Hina", "lname", "Malik", "@file", "");
        var profile = user.Get("/Home/gotoProfile");
        Assert.Contains("Hina Malik", profile);
        Assert.Contains(picture, profile);
        Assert.Contains("huma Khan", other.Get("/Home/gotoProfile"));
    }

    [Fact]
    public void WithdrawFollowsItsRulesAndShowsInHistory()
    {
        var user = Site.SignedIn("kamran");
        var no = OpenAccount(user, "555");
        // A client that never signed in deposits 20000, so the balance before any withdrawal is
        // 20000.
        new Site().Post("/AdminControl/DepositCash", "accountNo", no, "amount", "20000");
        Assert.Contains("/Home/Withdraw", user.Get("/Home/Transaction"));
        Assert.Contains("You have successfully withdrawn RS. 500/-", Withdraw(user, no, "500", "555"));
        // 30000 is both over the balance (19500 after the first withdrawal) and over the 10000
        // limit. The balance message is expected, so the balance is checked before the limit.
        Assert.Contains("enough amount to withdraw", Withdraw(user, no, "30000", "555"));
        // 15000 fits the 19500 balance but breaks the limit of 10000 per withdrawal.
        Assert.Contains("more than RS. 10000 at a time", Withdraw(user, no, "15000", "555"));
        Assert.Contains("Account number doesn", Withdraw(user, "99999", "10", "555"));
        Assert.Contains("negative amount", Withdraw(user, no, "-500", "555"));
        // kashif uses kamran's real account number and gets the unknown-account message, so an
        // account counts only for its owner.
        Assert.Contains("Account number doesn", Withdraw(Site.SignedIn("kashif"), no, "10", "555"));
        // Only the first withdrawal took money: 20000 - 500 = 19500.
        Assert.Contains("RS. 19500", user.Get("/Home/myAccounts"));
        Assert.Contains("withdraw RS. 500 from " + no, user.Get("/Home/showMyHistory"));
    }

    [Fact]
    public void FriendFoundInOtherCaseIsAddedAndPaid()
    {
        var friend = Site.SignedIn("fatima");
        var friendNo = OpenAccount(friend, "1");
        var user = Site.SignedIn("tariq");
        var myNo = OpenAccount(user, "2");
        Assert.Contains("/Home/SearchFriends", user.Get("/Home/Friends"));
        new Site().Post("/AdminControl/DepositCash", "accountNo", myNo, "amount", "1000");
        Assert.Contains("fatima@ubl.test", user.Post("/Home/SearchFriends", "fname", "", "email", "fatima@ubl.test"));
        // The name search ignores letter case, so FATIMA finds fatima.
        var found = user.Post("/Home/SearchFriends", "fname", "FATIMA", "email", "");
        Assert.Contains("fatima Khan is now your friend.", user.Get("/Home/AddFriend/" + Site.Id(found, "/Home/AddFriend/", "fatima@ubl.test")));
        Assert.Contains("/Home/TransferCash/" + friend.UserId, user.Get("/Home/Transfer"));
        Assert.Contains("name=\"Id\" value=\"" + friend.UserId + "\"", user.Get("/Home/TransferCash/" + friend.UserId));
        // Moves 300 from tariq's only account to fatima's; the 5000 and -500 attempts that follow
        // must fail and move nothing.
        user.Post("/Home/TransferMoney", "Id", friend.UserId.ToString(), "amount", "300");
        Assert.Contains("The transfer failed", user.Post("/Home/TransferMoney", "Id", friend.UserId.ToString(), "amount", "5000"));
        Assert.Contains("The transfer failed", user.Post("/Home/TransferMoney", "Id", friend.UserId.ToString(), "amount", "-500"));
        // 1000 deposited minus 300 sent leaves 700. fatima's account opened at 0 and now holds
        // 300.
        Assert.Contains("RS. 700", user.Get("/Home/myAccounts"));
        Assert.Contains("RS. 300", friend.Get("/Home/myAccounts"));
        // History records the transfer by both account numbers.
        Assert.Contains("from " + myNo + " to " + friendNo, user.Get("/Home/showMyHistory"));
    }

    [Fact]
    public void UserControlPagesLinkTransactionAndPost()
    {
        // This client never signs in, yet gets each UserControl page and the links on it.
        var site = new Site();
        Assert.Contains("/UserControl/Post", site.Get("/UserControl/Index"));
        Assert.Contains("/Home/Transfer", site.Get("/UserControl/Transaction"));
        Assert.Contains("/Home/MakeAPost", site.Get("/UserControl/Post"));
    }

    /// <summary>
    /// Opens an account for the signed-in user through Home. The form sends no amount, and the
    /// transfer test shows the account starts at 0. The phone value becomes the account's phoneNo
    /// and is sent again with each withdrawal.
    /// </summary>
    static string OpenAccount(Site user, string phone)
    {
        Assert.Contains("/Home/Create", user.Get("/Home/CreateAccount"));
        var page = user.Post("/Home/Create", "name", "Savings", "address", "Lahore", "phoneNo", phone, "accountType", "saving");
        return System.Text.RegularExpressions.Regex.Match(page, @"account number is : (\d+)").Groups[1].Value;
    }

    /// <summary>
    /// Posts the withdrawal form: account number, amount, and the phone number given when the
    /// account was opened.
    /// </summary>
    static string Withdraw(Site user, string no, string amount, string phone) =>
        user.Post("/Home/DrawCash", "accountNo", no, "amount", amount, "phoneNo", phone);
}
