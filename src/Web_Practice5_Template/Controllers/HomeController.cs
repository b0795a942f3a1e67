/*
 * Serves the pages of a bank-and-community site from one MVC controller: services, posts with
 * comments, contact messages, sign-up and sign-in, profiles, bank accounts, withdrawals, transfers
 * and friends. Sign-up and login go through the injected repository, and every other read or write
 * goes straight to the shared database context field. Login stores the signed-in User in
 * Session["user"]. Forms, Logout and a failed login clear it. Most other actions cast that session
 * value and read its Id, so they need a prior login. Uploaded files are saved under a new GUID
 * name in an app folder, and only that name is stored on the entity.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Web_Practice5_Template.Models;

namespace Web_Practice5_Template.Controllers
{
    public class HomeController : Controller
    {
        public void OnPageLoad(object o, EventArgs e)
        {
           
        }
        /// <summary>
        /// One context per controller instance, shared by every action. Entities read through it
        /// stay tracked, so an action can change their properties and persist them with a single
        /// SaveChanges.
        /// </summary>
        My_DatabaseEntities ent = new My_DatabaseEntities();
        /// <summary>
        /// Set only by the constructor and used only by AddNewUser and Login. The constructor takes
        /// a FormsClass, which is stored through this interface type.
        /// </summary>
        IFormsRepository reference = null;
        public HomeController(FormsClass obj)
        {
            this.reference = obj;
        }
        /// <summary>
        /// The home page model holds at most three services, taken in whatever order the unordered
        /// query returns them.
        /// </summary>
        public ActionResult Index()
        {

            ViewBag.Title = "UBL-Home";
            ArrayList serviceCollection = new ArrayList();
            ArrayList postCollection = new ArrayList();
            int serviceCount = 0;
            // The count is checked after each add. With five services, items one to three are
            // added and the loop breaks. With two services, both are added and the loop ends
            // normally.
            int servicebreaker = 3;
            int postCount = 0;
            int postbreaker = 3;
            foreach (var items in ent.Services.Select(x => x))
            {

                serviceCount++;
                serviceCollection.Add(items);
                if (serviceCount >= servicebreaker)
                    break;

            }
            foreach (var items in ent.Posts.Select(x => x))
            {

                postCount++;
                postCollection.Add(items);
                if (postCount >= postbreaker)
                    break;

            }
            return View(serviceCollection);
        }

        /// <summary>
        /// Lists every service, newest first, by ordering on descending Id.
        /// </summary>
        public ActionResult Services()
        {
            ViewBag.Title = "UBL-Services";
            ArrayList serviceCollection = new ArrayList();

            foreach (var items in (ent.Services.Select(x => x)).OrderByDescending(x => x.Id))
            {

                serviceCollection.Add(items);

            }

            return View(serviceCollection);
        }

       [HttpGet]
        public ActionResult DisplayService(int id)
        {
            // First throws when no service has this id, so an unknown id ends in an error rather
            // than an empty page. The service's own fields travel in ViewBag, and the model is
            // only its comments.
            Service s = (ent.Services.First(x => x.Id == id));
            ArrayList commentsCollection = new ArrayList();
            foreach (var items in ent.ServiceComments.Where(x => x.serviceId == id))
            {
                commentsCollection.Add(items);
            }
            ViewBag.Id = s.Id;
            ViewBag.name = s.name;
            ViewBag.description = s.description;
            ViewBag.picture = s.picture;
            return View(commentsCollection);
        }

        public ActionResult Users()
        {
            ViewBag.Title = "UBL-Users";
            ArrayList postCollection = new ArrayList();

            foreach (var items in (ent.Posts.Select(x => x)).OrderByDescending(x => x.Id))
            {

                postCollection.Add(items);

            }

            return View(postCollection);
        }
        /// <summary>
        /// Mirrors DisplayService for posts. The post title goes into ViewBag.name so both detail
        /// views read the same keys.
        /// </summary>
        public ActionResult DisplayPost(int id)
        {
            Post p = (ent.Posts.First(x => x.Id == id));
            ArrayList commentsCollection = new ArrayList();
            foreach (var items in ent.PostComments.Where(x => x.postId == id))
            {
                commentsCollection.Add(items);
            }
            ViewBag.Id = p.Id;
            ViewBag.name = p.title;
            ViewBag.description = p.description;
            ViewBag.picture = p.picture;
            return View(commentsCollection);
        }


        public ActionResult About()
        {
            ViewBag.Title = "UBL-About";
            return View(ent.AboutUs.ToList());
        }

        public ActionResult Contact()
        {
            ViewBag.Title = "UBL-Contact Us";
            return View();

        }
        /// <summary>
        /// Each non-empty upload is saved, but c.file keeps only the name of the last one saved.
        /// With no upload it stays empty. The message is then stored and the Contact view is shown
        /// again with a confirmation.
        /// </summary>
        public ActionResult ContactUs(ContactU c)
        {
            ViewBag.Title = "UBL-Contact Us";
            string fileName = "";
            for (int i = 0; i < Request.Files.Count; i++)
            {
                var file = Request.Files[i];
                if (file.ContentLength == 0) continue;
                // The stored name is a fresh GUID plus the client file's extension, so "cv.pdf"
                // becomes a GUID followed by ".pdf". Two uploads never share a name.
                fileName = Guid.NewGuid() + Path.GetExtension(file.FileName);
                file.SaveAs(Server.MapPath("~/ContactFiles/" + fileName));
            }
            c.file = fileName;
            ent.ContactUs.Add(c);
            ent.SaveChanges();
            ViewBag.Done = "Your message has been sent.";
            return View("Contact");
        }



        /// <summary>
        /// Opening the sign-in page clears the session, which signs out whoever was logged in.
        /// </summary>
        public ActionResult Forms()
        {
            ViewBag.Title = "UBL-SignUp/SignIn";
            Session["user"] = null;
            return View();
        }


        /// <summary>
        /// The Id comes from the session, not the form, so a user can only edit their own row.
        /// Without a session user the cast yields null and reading Id throws a
        /// NullReferenceException.
        /// </summary>
        public ActionResult SaveProfileInfo(User usr)
        {
            string filename = "";
            usr.Id = ((User)Session["user"]).Id;
            User u = (ent.Users.First(x => x.Id == usr.Id));
            for (int i = 0; i < Request.Files.Count; i++)
            {
                var file = Request.Files[i];
                if (file.ContentLength == 0) continue;
                filename = Guid.NewGuid() + Path.GetExtension(file.FileName);
                file.SaveAs(Server.MapPath("~/ProfileImages/" + filename));
            }
            // The picture is replaced only when a file arrived. The first and last names are
            // always overwritten, even when the form left them empty.
            if (filename != "") u.profile = filename;
            u.fname = usr.fname;
            u.lname = usr.lname;
           
            ent.SaveChanges();
            // Reloads the saved row so the profile view shows the values just written.
            User a = (ent.Users.First(x => x.Id == usr.Id));
            return View("UserProfile", a);
        }

        [HttpPost]
        public ActionResult AddNewUser(User u)
        {
            ViewBag.Title = "UBL-SignUp/SignIn";
            // A null result from the repository is treated as a duplicate user name or email.
            User usr = reference.AddNewUser(u);
            if (usr == null)
            {
                ViewBag.SignUpMessage = "User already Exists. Select a unique user name and email id.";
                return View("Forms");
            }


            ViewBag.SignUpMessage = "You Are Successfully Signed Up.";
            return View("Forms");
        }
        /// <summary>
        /// Returns the text "true" when any user already has this email or this user name, and
        /// "false" otherwise.
        /// </summary>
        public string isAlreadyAvailable(string email, string uname)
        {
            User usr = ent.Users.FirstOrDefault(x => x.email.Equals(email) || x.uname.Equals(uname));
            if (usr!=null)
                return "true";
            return "false";

        }

        [HttpPost]
        public ActionResult Login(User u)
        {
            string rem = Request["remember"];
            User usr = reference.Login(u);
            if (usr != null)
            {
                // The user named exactly "admin" gets the Admin view, with every stored contact
                // message in ViewBag.list. Any other user gets their profile page.
                if (usr.uname.Equals("admin"))
                {
                    ViewBag.Title = "UBL- Admin";
                    ViewBag.list = ent.ContactUs.ToList();
                    Session["user"] = usr;

                    return View("Admin");
                }
                else
                {

                    ViewBag.Title = "UBL-" + usr.fname + usr.lname;
                    Session["user"] = usr;
                    return View("UserProfile", Session["user"]);
                }
            }
            Session["user"] = null;
            ViewBag.SignInMessage = "Invalid user!";
            return RedirectToAction("Forms");
        }

        /// <summary>
        /// Reads the user again from the database by the session Id, so the view shows saved
        /// changes rather than the copy held in the session.
        /// </summary>
        public ActionResult gotoProfile()
        {
            User user = (User)Session["user"];
            User u = (ent.Users.First(x => x.Id == user.Id));
            return View("UserProfile",u);
        }
        public ActionResult ChangeProfile()
        {
            return View();
        }

        /// <summary>
        /// Uses the same upload pattern as SaveProfileInfo. When several files are sent, only the
        /// last non-empty one becomes the profile picture.
        /// </summary>
        public ActionResult ChangePicture()
        {
            string fileName = "";
           
            User u = (User)Session["user"];
            User user = (ent.Users.First(x => x.Id == u.Id));

            for (int i = 0; i < Request.Files.Count; i++)
            {
                var file = Request.Files[i];
                if (file.ContentLength == 0) continue;
                fileName = Guid.NewGuid() + Path.GetExtension(file.FileName);
                file.SaveAs(Server.MapPath("~/ProfileImages/" + fileName));
            }
            if (fileName != "") user.profile = fileName;
            ent.SaveChanges();
       
            User a = (ent.Users.First(x => x.Id == u.Id));
            return View("UserProfile",a);
        }

        public ActionResult Logout()
        {
            ViewBag.SignInMessage = "You are loged out.";
            Session["user"] = null;
            return View("Forms");
        }


        public ActionResult CreateAccount()
        {
            ViewBag.Title = "HBL-Create User Account";
            return View();
        }

        /// <summary>
        /// The new account is tied to the session user and always starts with a balance of 0,
        /// whatever the form sent.
        /// </summary>
        [HttpPost]
        public ActionResult Create(Account ac)
        {
            ViewBag.Title = "HBL-Create User Account";
            User u = (User)Session["user"];
            ac.userId = u.Id;
            ac.amount = 0;
            ent.Accounts.Add(ac);
            ent.SaveChanges();
            int acNo = 0;

            // Walks every account and keeps the number of whichever one comes last. The message
            // reports that number as the new account's number.
            foreach (var a in ent.Accounts)
            {
                acNo = a.AccountNo;
            }


            ViewBag.Message = "Your account has been created.\nYour account number is : " + acNo;

            return View("CreateAccount");
        }




        public ActionResult Transaction()
        {
            return View();
        }


        public ActionResult Post()
        {
            return View();
        }
        /// <summary>
        /// Stores a post for the session user. Its picture is an empty string when no file was
        /// uploaded. The Users view is then rendered with all posts, newest first.
        /// </summary>
        [HttpPost]
        public ActionResult MakeAPost(Post p)
        {
            string filename = "";
            for (int i = 0; i < Request.Files.Count; i++)
            {
                var file = Request.Files[i];
                if (file.ContentLength == 0) continue;
                filename = Guid.NewGuid() + Path.GetExtension(file.FileName);
                file.SaveAs(Server.MapPath("~/PostFiles/" + filename));
            }
            
            User u = (User)Session["user"];

            p.userId = u.Id;
            p.picture = filename;
            ent.Posts.Add(p);
            ent.SaveChanges();
            ArrayList postCollection = new ArrayList();

            foreach (var items in (ent.Posts.Select(x => x)).OrderByDescending(x => x.Id))
            {

                postCollection.Add(items);

            }

            return View("Users", postCollection);
        }


        public ActionResult Withdraw()
        {
            return View();
        }

        /// <summary>
        /// The account must match the number, the phone and the session user all at once. When no
        /// row matches, First throws, and the catch reports that the account doesn't exist.
        /// </summary>
        [HttpPost]
        public ActionResult DrawCash()
        {
            int ac = Convert.ToInt32(Request["accountNo"]);
            int amount = Convert.ToInt32(Request["amount"]);
            User u = (User)Session["user"];
            string pno = Request["phoneNo"];
            History h = new History();
            try
            {

                Account account = ent.Accounts.First(x => x.AccountNo == ac && x.phoneNo.Equals(pno) && x.userId == u.Id);
                // The checks run in order: balance, then the 10000 limit, then the sign. With a
                // balance of 5000, a request for 6000 stops here. With a balance of 50000, a
                // request for 12000 passes this check and stops at the limit. A null balance skips
                // this check.
                if (account != null && (account.amount < amount)&&(account.amount!=null))
                {
                    ViewBag.Message = "You don't have enough amount to withdraw.";

                    return View("Withdraw");

                }
                if (account != null && amount > 10000)
                {
                    ViewBag.Message = "You can't withdraw more than RS. 10000 at a time.";

                    return View("Withdraw");

                }
                if (account != null && amount < 0)
                {
                    ViewBag.Message = "You can't withdraw a negative amount.";

                    return View("Withdraw");

                }
                // The new balance and the history row, which has no receiver and a long-format
                // date, are written by the same SaveChanges.
                account.amount = account.amount - amount;
                DateTime d = DateTime.Now;
                string date = d.ToLongDateString();
                h.userId = u.Id;
                h.senderAccount = ac;
                h.receiverAccount = null;
                h.amount = amount;
                h.date = date;
                h.type = "withdraw";
                ent.Histories.Add(h);
                ent.SaveChanges();
                ViewBag.Message = "You have successfully withdrawn RS. " + amount + "/-";
                return View("Withdraw");

            }
            catch (Exception)
            {
                ViewBag.Message = "Account number doesn't exist.";

                return View("Withdraw");
            }


           
        }



        /// <summary>
        /// Lists the Friend rows whose myId is the current user. The view chooses a transfer target
        /// from them.
        /// </summary>
        public ActionResult Transfer()
        {
            User u = (User)Session["user"];
            ArrayList fAccounts = new ArrayList();
            foreach(var items in ent.Friends.Where(x=>x.myId==u.Id))
            {
                fAccounts.Add(items);
            }
            return View(fAccounts);
        }




        /// <summary>
        /// Here id is a user id, not an account number. The first account owned by that user is
        /// shown.
        /// </summary>
        [HttpGet]
        public ActionResult TransferCash(int id)
        {
            Account friend = ent.Accounts.First(x => x.userId == id);
            return View(friend);
        }

        /// <summary>
        /// Money moves between the first account of each user. Request["Id"] is the friend's user
        /// id.
        /// </summary>
        public ActionResult TransferMoney()
        {
            int f_id = Convert.ToInt32(Request["Id"]);
          
            int amount = Convert.ToInt32(Request["amount"]);
            User mine = (User)Session["user"];
            History h = new History();
           try
            {
                Account mineAc = ent.Accounts.First(x => x.userId == mine.Id);
                Account friendAc = ent.Accounts.First(x => x.userId == f_id);
                // Any rejected amount is thrown into the catch below, which shows the same failure
                // message used for missing accounts. A balance of 300 with an amount of 500 ends
                // there, and so does an amount of -1.
                if (amount < 0 || mineAc.amount < amount)
                    throw new InvalidOperationException();

                mineAc.amount -= amount;
                friendAc.amount += amount;
                ent.SaveChanges();
                ArrayList fAccounts = new ArrayList();
                foreach (var items in ent.Friends.Where(x => x.myId == mine.Id))
                {
                    fAccounts.Add(items);
                }
                DateTime d = DateTime.Now;
                string date = d.ToLongDateString();
                h.userId = mine.Id;
                h.senderAccount = mineAc.AccountNo;
                h.receiverAccount = friendAc.AccountNo;
                h.amount = amount;
                h.date = date;
                h.type = "withdraw";
                ent.Histories.Add(h);
                ent.SaveChanges();
                return View("Transfer", fAccounts);
            }
            catch (Exception)
            {
                ViewBag.Message = "The transfer failed: you or your friend has no account, or you don't have enough amount.";
                ArrayList fAccounts = new ArrayList();
                foreach (var items in ent.Friends.Where(x => x.myId == mine.Id))
                {
                    fAccounts.Add(items);
                }
                return View("Transfer", fAccounts);
            }
        }






        /// <summary>
        /// Stores the comment for the session user and then redirects to the service page, which
        /// loads the comments again itself.
        /// </summary>
        [HttpPost]
        public ActionResult Comment(int id)
        {
            string comment = Request["comment"];
            User u = (User)Session["user"];
            ServiceComment c = new ServiceComment();
            c.serviceId = id;
            c.userId = u.Id;
            c.comments = comment;
            ent.ServiceComments.Add(c);
            ent.SaveChanges();
            Service s = ent.Services.First(x=>x.Id==id);
            ViewBag.name = s.name;
            ViewBag.description = s.description;
            ViewBag.picture = s.picture;
            ArrayList comments = new ArrayList();
            ArrayList commentingUser = new ArrayList();
            foreach (ServiceComment items in ent.ServiceComments.Where(x=>x.serviceId==id))
            {
                comments.Add(items.comments);
                // Looks up each comment's author one at a time. First throws if an author's row no
                // longer exists.
                User user = ent.Users.First(x => x.Id == items.userId);
                commentingUser.Add(user);
            }

            ViewBag.CommentingUser = commentingUser;
            return RedirectToAction("DisplayService/" + id, comments);
        }


        /// <summary>
        /// Stores a post comment for the session user, then redirects to the post's display page
        /// for the same id.
        /// </summary>
        [HttpPost]
        public ActionResult PostComment(int id)
        {
            string comment = Request["comment"];
            User u = (User)Session["user"];
            PostComment c = new PostComment();
            c.postId = id;
            c.userId = u.Id;
            c.comments = comment;
            ent.PostComments.Add(c);
            ent.SaveChanges();
            Post p = ent.Posts.First(x => x.Id == id);
            ViewBag.name = p.title;
            ViewBag.description = p.description;
            ViewBag.picture = p.picture;
            ArrayList comments = new ArrayList();
           
            foreach (ServiceComment items in ent.ServiceComments.Where(x => x.serviceId == id))
            {
                comments.Add(items);
            }
            return RedirectToAction("DisplayPost/" + id, comments);
        }




        public ActionResult ChangeMyInfo()
        {

            User u = (User)Session["user"];
            return View(u);
        }


        /// <summary>
        /// Loads every account and keeps those owned by the session user, filtering in memory
        /// rather than in the query.
        /// </summary>
        public ActionResult myAccounts()
        {
            User u = (User)Session["user"];
            ArrayList myAccounts = new ArrayList();
            foreach(var items in ent.Accounts.Select(x=>x))
            {
                if (items.userId == u.Id)
                    myAccounts.Add(items);
            }
            
            return View(myAccounts);
        }

        /// <summary>
        /// Uses the same in-memory filter as myAccounts, applied to history rows.
        /// </summary>
        public ActionResult showMyHistory()
        {
            User u = (User)Session["user"];
            ArrayList history = new ArrayList();
            foreach (var items in ent.Histories.Select(x => x))
            {
                if (items.userId == u.Id)
                    history.Add(items);
            }

            return View(history);
        }

        /// <summary>
        /// Performs the same email-or-username test as isAlreadyAvailable, but uses the exception
        /// thrown by First to mean "Valid".
        /// </summary>
        public string checkAvailablity(string email, string username)
        {
            try
            {
                User user = ent.Users.First(x => x.email.Equals(email) || x.uname.Equals(username));
                return "Already Exists.";

            }
            catch(Exception)
            {
                return "Valid";
            }
            

           
       
        }


        public ActionResult Friends()

        {
            return View();
        }

        /// <summary>
        /// A user matches when the upper-cased first-name text occurs in their first or last name,
        /// or when their email equals the given email exactly.
        /// </summary>
        [HttpPost]
        public ActionResult SearchFriends(User u)
        {
            ArrayList f = new ArrayList();
            string name = u.fname == null ? null : u.fname.ToUpper();
            foreach (var items in ent.Users.Select(x => x).Where(x=>x.fname.Contains(name)||x.lname.Contains(name)||x.email.Equals(u.email)))
            {
                f.Add(items);
            }

            return View(f);

        }
        /// <summary>
        /// Adds a one-way Friend row from the session user to the given user id. Calling it twice
        /// adds two rows.
        /// </summary>
        public ActionResult AddFriend(int id)
        {
            User u = (User)Session["user"];
            Friend f = new Friend();
            f.myId = u.Id;
            f.friendId = id;
            ent.Friends.Add(f);
            ent.SaveChanges();

            // Loads the friend only to put their full name on the Added confirmation page.
            User users = ent.Users.First(x => x.Id == id);
            ViewBag.FriendName = users.fname+" "+users.lname;
           
            return View("Added");
        }

    }
}
