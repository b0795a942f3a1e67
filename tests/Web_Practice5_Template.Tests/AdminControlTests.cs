/*
 * Drives the AdminControl pages of the running site through Site clients. Each admin action is
 * checked by the pages it returns and, for rows no page shows, by the stored table files. Each
 * test sets up its own users, services, posts and accounts, reading their ids back out of listing
 * pages with Site.Id. Tests run one at a time and share one site and its data. So each test uses
 * user names no other test uses; reusing one would make the add answer "User already Exists."
 */
using Xunit;

namespace Web_Practice5_Template.Tests;

public class AdminControlTests
{
    /// <summary>
    /// xUnit builds the class anew for each test, so every test gets a fresh client with no
    /// cookies; it never signs in, yet reaches every AdminControl page.
    /// </summary>
    readonly Site admin = new Site();

    [Fact]
    public void IndexLinksThePagesAndLogoutGoesToForms()
    {
        Assert.Contains("/AdminControl/Deposit", admin.Get("/AdminControl/Index"));
        // Logout ends on the sign-up/sign-in forms page, recognised here by its title.
        Assert.Contains("<title>UBL-SignUp/SignIn</title>", admin.Get("/AdminControl/Logout"));
        Assert.Contains("<h1>Messages</h1>", admin.Get("/AdminControl/Messages"));
    }

    [Fact]
    public void AddUserRefusesTakenUserName()
    {
        Assert.Contains("/AdminControl/AddNewUser", admin.Get("/AdminControl/AddUser"));
        Assert.Contains("A new User has been Successfully Added.", AddUser("nadia"));
        // The second add repeats both the email and the user name of the first and must be
        // refused.
        Assert.Contains("User already Exists.", AddUser("nadia"));
    }

    [Fact]
    public void EditedUserSignsInWithNewPassword()
    {
        // The helper's reply is ignored; the EditUser listing that follows must show the row
        // marked "(imran)".
        AddUser("imran");
        var id = Site.Id(admin.Get("/AdminControl/EditUser"), "/AdminControl/Edit/", "(imran)");
        Assert.Contains("value=\"imran\"", admin.Get("/AdminControl/Edit/" + id));
        // SaveEdit sends no email, yet the old email with the new password signs in afterwards, so
        // the edit keeps the email and replaces the password. A separate client signs in so the
        // admin's cookies play no part.
        Assert.Contains("Imran Shah (imran)", admin.Post("/AdminControl/SaveEdit", "Id", id.ToString(), "fname", "Imran", "lname", "Shah", "password", "new"));
        Assert.Contains("Imran Shah", new Site().Post("/Home/Login", "email", "imran@ubl.test", "password", "new"));
    }

    [Fact]
    public void RemovedUserTakesCommentsAccountsAndHistory()
    {
        // Gives the user everything a deletion must take: a comment on a new service, an account,
        // and a deposit of 50 into it.
        var user = Site.SignedIn("javed");
        admin.Post("/AdminControl/AddNewService", "name", "Javed's loans", "description", "Loans", "@picture", "loans.png");
        // The service name holds an apostrophe, which the pages write as &#39;, so Site.Id has to
        // look for the encoded text.
        var service = Site.Id(admin.Get("/AdminControl/UpdateService"), "/AdminControl/EditService/", "Javed&#39;s loans");
        user.Post("/Home/Comment/" + service, "comment", "Javed was here");
        var no = CreateAccount(user.UserId, "Javed account");
        admin.Post("/AdminControl/DepositCash", "accountNo", no, "amount", "50");
        // Each check below looks in a different place for something the user owned, after this
        // single delete.
        admin.Get("/AdminControl/DeleteUser/" + user.UserId);
        Assert.DoesNotContain("(javed)", admin.Get("/AdminControl/RemoveUser"));
        Assert.DoesNotContain("Javed was here", admin.Get("/Home/DisplayService/" + service));
        Assert.DoesNotContain("Javed account", admin.Get("/AdminControl/EditAccount"));
        // No page lists history rows, so this reads the stored History table, where
        // DataContractSerializer writes each row's userId as a <userId> element.
        Assert.DoesNotContain("<userId>" + user.UserId + "</userId>", Site.Stored("History"));
    }

    [Fact]
    public void ServiceIsEditedThenRemovedWithItsComments()
    {
        admin.Post("/AdminControl/AddNewService", "name", "Bonds", "description", "Prize bonds", "@picture", "bonds.png");
        var id = Site.Id(admin.Get("/AdminControl/UpdateService"), "/AdminControl/EditService/", "Bonds");
        Assert.Contains("Prize bonds</textarea>", admin.Get("/AdminControl/EditService/" + id));
        // The edit returns the service list, which must already show the new name.
        Assert.Contains("Gold bonds", admin.Post("/AdminControl/SaveEditService/" + id, "name", "Gold bonds", "description", "Gold", "@picture", "gold.png"));
        var picture = Site.Picture(admin.Get("/Home/DisplayService/" + id), "ServiceFiles");
        // The picture comes back exactly as uploaded, so the site serves the file's text rather
        // than running it as a page.
        Assert.Equal(Site.Upload, admin.Get(picture));
        // An empty file part, as a browser sends with no file chosen, must leave the picture from
        // the previous edit in place.
        admin.Post("/AdminControl/SaveEditService/" + id, "name", "Gold bonds", "description", "Gold", "@picture", "");
        Assert.Contains(picture, admin.Get("/Home/DisplayService/" + id));
        Site.SignedIn("rabia").Post("/Home/Comment/" + id, "comment", "Rabia likes gold");
        admin.Get("/AdminControl/DeleteService/" + id);
        Assert.DoesNotContain("Gold bonds", admin.Get("/AdminControl/RemoveService"));
        // The comment must be gone from the stored table, not just hidden from the pages.
        Assert.DoesNotContain("Rabia likes gold", Site.Stored("ServiceComment"));
    }

    [Fact]
    public void AccountIsCreatedEditedAndRemoved()
    {
        Assert.Contains("/AdminControl/Create", admin.Get("/AdminControl/CreateAccount"));
        // Only the text before the apostrophe of the refusal is matched, so the check holds
        // however the page encodes it.
        Assert.Contains("User with ID 99999 doesn", admin.Post("/AdminControl/Create", "userId", "99999", "name", "Ghost", "address", "-", "phoneNo", "0", "amount", "0", "accountType", "current"));
        var no = CreateAccount(Site.SignedIn("ayesha").UserId, "Ayesha account");
        Assert.Contains("value=\"Ayesha account\"", admin.Get("/AdminControl/EditAccountDetails/" + no));
        admin.Post("/AdminControl/SaveEdditedAccountDetails", "AccountNo", no, "name", "Ayesha current", "address", "Karachi", "phoneNo", "9", "amount", "70", "accountType", "current");
        // The account list shows each account as "number: name, RS. amount", here with the edited
        // amount 70.
        Assert.Contains(no + ": Ayesha current, RS. 70", admin.Get("/AdminControl/EditAccount"));
        admin.Get("/AdminControl/DeleteAccount/" + no);
        Assert.DoesNotContain("Ayesha", admin.Get("/AdminControl/RemoveAccount"));
    }

    [Fact]
    public void DepositToUnknownAccountIsRefused()
    {
        Assert.Contains("/AdminControl/DepositCash", admin.Get("/AdminControl/Deposit"));
        var no = CreateAccount(Site.SignedIn("usman").UserId, "Usman account");
        Assert.Contains("RS 250/- has been deposited to account no " + no, admin.Post("/AdminControl/DepositCash", "accountNo", no, "amount", "250"));
        // An account number that no account has gets a refusal instead of a deposit.
        Assert.Contains("Account number doesn", admin.Post("/AdminControl/DepositCash", "accountNo", "99999", "amount", "250"));
    }

    [Fact]
    public void RemovedPostTakesItsComments()
    {
        var user = Site.SignedIn("saad");
        user.Post("/Home/MakeAPost", "title", "Saad's post", "description", "Hello", "@file", "saad.png");
        // The post is found through the admin's RemovePost listing, with its title encoded as in
        // the service test.
        var id = Site.Id(admin.Get("/AdminControl/RemovePost"), "/AdminControl/DeletePost/", "Saad&#39;s post");
        user.Post("/Home/PostComment/" + id, "comment", "Saad comments");
        admin.Get("/AdminControl/DeletePost/" + id);
        Assert.DoesNotContain("Saad&#39;s post", admin.Get("/Home/Users"));
        // The post's comment must leave the stored PostComment table along with the post.
        Assert.DoesNotContain("Saad comments", Site.Stored("PostComment"));
    }

    [Fact]
    public void ManagerIsAddedEditedAndRemovedOnAboutPage()
    {
        Assert.Contains("/AdminControl/AddManager", admin.Get("/AdminControl/AddNewManager"));
        Assert.Contains("A new Manager has been added.", admin.Post("/AdminControl/AddManager", "name", "Mr Rauf", "qualification", "MBA", "rank", "Head", "contact", "0300", "description", "Runs the bank", "@picture", "rauf.png"));
        var about = admin.Get("/Home/About");
        Assert.Contains("Mr Rauf", about);
        var picture = Site.Picture(about, "Managers");
        Assert.Equal(Site.Upload, admin.Get(picture));
        var id = Site.Id(admin.Get("/AdminControl/EditManagerInfo"), "/AdminControl/DisplayToEditManagerInfo/", "Mr Rauf");
        Assert.Contains("value=\"MBA\"", admin.Get("/AdminControl/DisplayToEditManagerInfo/" + id));
        // An empty picture part again keeps the old picture, shown by the same picture address
        // still being on the About page afterwards.
        admin.Post("/AdminControl/SaveEditedManagerInfo", "Id", id.ToString(), "name", "Dr Rauf", "qualification", "PhD", "rank", "Head", "contact", "0300", "description", "Runs it", "@picture", "");
        about = admin.Get("/Home/About");
        Assert.Contains("Dr Rauf", about);
        Assert.Contains(picture, about);
        admin.Get("/AdminControl/DeleteManager/" + id);
        Assert.DoesNotContain("Dr Rauf", admin.Get("/AdminControl/RemoveManager"));
    }

    [Fact]
    public void SearchWithOneFieldEmptyFindsByTheOther()
    {
        AddUser("waqar");
        AddUser("wasim");
        Assert.Contains("/AdminControl/Search", admin.Get("/AdminControl/SearchUsers"));
        // Only the first name is given, with empty email and Id fields; those empty fields must
        // not widen the result to wasim, who was added alongside.
        var found = admin.Post("/AdminControl/Search", "fname", "waqar", "email", "", "Id", "");
        Assert.Contains("waqar@ubl.test", found);
        Assert.DoesNotContain("wasim@ubl.test", found);
    }

    string AddUser(string name) =>
        admin.Post("/AdminControl/AddNewUser", "fname", name, "lname", "Khan", "email", name + "@ubl.test", "uname", name, "password", "pw");

    /// <summary>
    /// Opens an account for userId with a starting amount of 0. The number is read from the
    /// confirmation text "account number is : N"; without that text the result is an empty string.
    /// </summary>
    string CreateAccount(int userId, string name)
    {
        var page = admin.Post("/AdminControl/Create", "userId", userId.ToString(), "name", name, "address", "Lahore", "phoneNo", "1", "amount", "0", "accountType", "saving");
        return System.Text.RegularExpressions.Regex.Match(page, @"account number is : (\d+)").Groups[1].Value;
    }
}
