/*
 * Admin back-office MVC controller that works directly on one Entity Framework context for users,
 * services, bank accounts, posts, managers and cash deposits. List actions load all rows of a
 * table for a view. The GET actions that take an id load one row for editing or delete it, and the
 * POST actions write form data back. Lookups use First, so a missing key throws. Some actions
 * catch that exception to choose a "not found" or "is unique" branch. Uploaded pictures are saved
 * to disk under a GUID name, and only that file name is stored on the entity.
 */
using System;
using System.Collections;
using System.Data.Entity.Validation;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Web_Practice5_Template.Models;
namespace Web_Practice5_Template.Controllers
{
    public class AdminControlController : Controller
    {
        private IAdminRepository reference = null;
        /// <summary>
        /// One context is created with the controller instance, and every action run on that
        /// instance shares it. Its change tracking is what lets the edit actions change loaded
        /// entities and then call SaveChanges without attaching anything.
        /// </summary>
        My_DatabaseEntities ent = new My_DatabaseEntities();
        public AdminControlController(AdminClass obj)
        {
            // The injected AdminClass is kept as the repository interface. The actions below query
            // through ent rather than through this field.
            reference = obj;
        }

        // GET: AdminControl
        public ActionResult Index()
        {
            return View();
        }

        // Logout button click from admin
        public ActionResult Logout()
        {
            // Clearing the session key is what ends the admin login, and the value is not removed
            // from the session.
            Session["Id"] = null;
            ViewBag.SignInMessage = "You are logged out.";
            return RedirectToAction("Forms", "Home");
        }




        // All of the actions related to users

        public ActionResult AddUser()
        {
            ViewBag.Title = "UBL-Add User";
            return View();
        }

        [HttpPost]
        public ActionResult AddNewUser(User u)
        {
            ViewBag.Title = "UBL-Add New User";
            try
            {
                // First throws when neither the email nor the user name matches. So reaching the
                // next line means a user with the same email or user name already exists.
                User user = ent.Users.First(x => (x.email.Equals(u.email) || x.uname.Equals(u.uname)));
                ViewBag.Message = "User already Exists. Select a unique user name and email id.";
                    return View("AddUser");
            }
            catch (Exception e)
            {
                // The catch branch runs for any exception from the lookup, and it is the only path
                // that inserts. For example, a new email "a@b" and user name "ali", with no match,
                // make First throw and the user is added.
                ent.Users.Add(u);
                ent.SaveChanges();
                ViewBag.Message = "A new User has been Successfully Added.";
                return View("AddUser");
            }

            
            
        }

        // All of the actions related to User Editing

        public ActionResult EditUser()
        {
            ViewBag.Title = "UBL-Edit User";
            var obj = ent.Users.ToList();
            return View(obj);
        }

        [HttpGet]
        public ActionResult Edit(int id)
        {
            ViewBag.Title = "UBL-Edit User";
            var obj = ent.Users.First(x => x.Id == id);
            return View(obj);
        }


        [HttpPost]
        public ActionResult SaveEdit(User u)
        {

            // Only fname, lname and password are copied onto the tracked entity, so any other
            // posted User fields are ignored.
            var obj = ent.Users.First(x => x.Id == u.Id);
            obj.fname = u.fname;
            obj.lname = u.lname;
            obj.password = u.password;
            ent.SaveChanges();
            return RedirectToAction("EditUser");
        }

        // Removing user

        public ActionResult RemoveUser()
        {
            ViewBag.Title = "UBL-Remove User";
            var obj = ent.Users.ToList();
            return View(obj);
        }

        [HttpGet]
        public ActionResult DeleteUser(int id)
        {
            try
            {
                // Each user-owned row is marked for removal before the user itself. The single
                // SaveChanges below then commits all the deletes together.
                var obj = ent.Users.First(x => x.Id == id);
                var remS = ent.ServiceComments.Where(x => x.userId == id);
                var remP = ent.PostComments.Where(x => x.userId == id);
                var remA = ent.Accounts.Where(x => x.userId == id);
                var remH = ent.Histories.Where(x => x.userId == id);
                foreach(var r in remS)
                {
                    ent.ServiceComments.Remove(r);
                }

                foreach(var r in remP)
                {
                    ent.PostComments.Remove(r);
                }

                foreach(var r in remA)
                {
                    ent.Accounts.Remove(r);
                }

                foreach (var r in remH)
                {
                    ent.Histories.Remove(r);
                }

                ent.Users.Remove(obj);
                ent.SaveChanges();
                return RedirectToAction("RemoveUser");
            }
            catch (Exception e)
            {
                ViewBag.Message = "User can't be removed.";
                // Any failure, including an unknown id thrown by First, lands here. It sends the
                // admin back to the removal list.
                return RedirectToAction("RemoveUser");
            }
        }

        // Service related actions

        public ActionResult AddService()
        {
            ViewBag.Title = "UBL-Add Service";
            return View();
        }

        [HttpPost]
        public ActionResult AddNewService(Service s)
        {
            ViewBag.Title = "UBL-Add Service";
            // The posted "picture" form value is the fallback. It is kept only when no uploaded
            // file has content.
            string pic = Request["picture"];
            for (int i = 0; i < Request.Files.Count; i++)
            {
                var file = Request.Files[i];
                if (file.ContentLength == 0) continue;
                // Each non-empty file gets a new GUID name with the original extension, so
                // "logo.PNG" becomes "<guid>.PNG". With several files, the last one saved sets
                // pic.
                pic = Guid.NewGuid() + System.IO.Path.GetExtension(file.FileName);
                file.SaveAs(Server.MapPath("~/ServiceFiles/" + pic));
            }
            s.picture = pic;
            ent.Services.Add(s);

            ent.SaveChanges();
            ViewBag.Message = "New service has been added.";
            return RedirectToAction("AddService");
        }

        // Update Service
        public ActionResult UpdateService()
        {
            var obj = ent.Services.ToList();
            return View(obj);
        }

        [HttpGet]
        public ActionResult EditService(int id)
        {

            var obj = ent.Services.First(x => x.Id == id);
            return View(obj);
        }

        [HttpPost]
        public ActionResult SaveEditService(int id)
        {
            // An empty pic means no file was uploaded. The check before saving then keeps the
            // existing picture.
            string pic = "";
            string edittedName = Request["name"];
            string edittedDesc = Request["description"];

            // The service is loaded before the files are handled, so an unknown id throws before
            // anything is written to disk.
            var ser = ent.Services.First(x => x.Id == id);
            for (int i = 0; i < Request.Files.Count; i++)
            {
                var file = Request.Files[i];
                if (file.ContentLength == 0) continue;
                pic = Guid.NewGuid() + System.IO.Path.GetExtension(file.FileName);
                file.SaveAs(Server.MapPath("~/ServiceFiles/" + pic));
            }

            ser.name = edittedName;
            ser.description = edittedDesc;
            if (pic != "") ser.picture = pic;

            ent.SaveChanges();
            ArrayList a = new ArrayList();
            // After saving, all services are copied into an ArrayList. That list is rendered with
            // the UpdateService view directly instead of redirecting.
            foreach (var i in ent.Services.Select(x => x))
            {
                a.Add(i);
            }
            return View("UpdateService", a);
        }
        

        // Remove Service

        public ActionResult RemoveService()
        {
            ViewBag.Title = "UBL-Remove Service";
            var obj = ent.Services.ToList();
            return View(obj);
        }

        [HttpGet]
        public ActionResult DeleteService(int id)
        {
            var obj = ent.Services.First(x => x.Id == id);

            // The service's comments are removed in the same SaveChanges as the service.
            var remove = ent.ServiceComments.Where(x => x.serviceId == id);

            foreach (ServiceComment sc in remove)
            {
                ent.ServiceComments.Remove(sc);
            }

            ent.Services.Remove(obj);
            ent.SaveChanges();

            return RedirectToAction("RemoveService");
        }



        public ActionResult Messages()
        {
            ViewBag.Title = "UBL-Messages";
            return View();
        }

        // Hisob-Nikash Actions are following from this
        //Creating account

        public ActionResult CreateAccount()
        {
            ViewBag.Title = "HBL-Create User Account";
            return View();
        }

        [HttpPost]
        public ActionResult Create(Account ac)
        {
            ViewBag.Title = "HBL-Create User Account";
            try
            {
                // The result is not used. The lookup is there so that an unknown userId makes
                // First throw and jumps to the catch before the account is added.
                var check = ent.Users.First(x => x.Id == ac.userId);

                ent.Accounts.Add(ac);
                ent.SaveChanges();
                int newAcNo = 0;
                // The reported account number is the AccountNo of the last row returned when all
                // accounts are enumerated after the save. It is the new account only if that row
                // comes last.
                foreach(var i in ent.Accounts)
                {
                    newAcNo = i.AccountNo;
                }
                ViewBag.Message = "Your account has been created.\nYour account number is : " + newAcNo;
                return View("CreateAccount");
            }
            catch (Exception e)
            {
                // Every exception in the try block ends up with this message, including one thrown
                // by SaveChanges.
                ViewBag.Message = "User with ID " + ac.userId + " doesn't exist.";
                return View("CreateAccount");
            }
        }

        // Edit Account

        public ActionResult EditAccount()
        {
            ViewBag.Title = "HBL-Edit User Account Details";
            var obj = ent.Accounts.ToList();
            return View(obj);
        }

        [HttpGet]
        public ActionResult EditAccountDetails(int id)
        {
            ViewBag.Title = "HBL-Edit User Account Details";
            var obj = ent.Accounts.First(x => x.AccountNo == id);
            return View(obj);
        }

        [HttpPost]
        public ActionResult SaveEdditedAccountDetails(Account ac)
        {
            // Name, address, phone, amount and type are overwritten. AccountNo and userId of the
            // stored row stay as they were.
            var obj = ent.Accounts.First(x => x.AccountNo == ac.AccountNo);
            obj.name = ac.name;
            obj.address = ac.address;
            obj.phoneNo = ac.phoneNo;
            obj.amount = ac.amount;
            obj.accountType = ac.accountType;
            ent.SaveChanges();
            return RedirectToAction("EditAccount");
        }

        // Delete Account
        public ActionResult RemoveAccount()
        {
            ViewBag.Title = "HBL-Delete Account";
            var obj = ent.Accounts.ToList();
            
            return View(obj);
        }

        [HttpGet]
        public ActionResult DeleteAccount(int id)
        {
            var obj = ent.Accounts.First(x => x.AccountNo == id);

            ent.Accounts.Remove(obj);
            ent.SaveChanges();

            return RedirectToAction("RemoveAccount");
        }

        // Remove Post

        public ActionResult RemovePost()
        {
            var obj = ent.Posts.ToList();

            return View(obj);
        }

        [HttpGet]
        public ActionResult DeletePost(int id)
        {
            var obj = ent.Posts.First(x => x.Id == id);

            // The post's comments are removed together with the post in one SaveChanges.
            var remove = ent.PostComments.Where(x => x.postId == id);

            foreach (PostComment sc in remove)
            {
                ent.PostComments.Remove(sc);
            }

            ent.Posts.Remove(obj);
            ent.SaveChanges();

            return RedirectToAction("RemovePost");
        }

        // AddNewManager
        public ActionResult AddNewManager()
        {
            return View();
        }

        [HttpPost]
        public ActionResult AddManager(AboutU mgr)
        {
            // If no file with content is uploaded, the manager is stored with an empty picture
            // name.
            string pic = "";
            for (int i = 0; i < Request.Files.Count; i++)
            {
                var file = Request.Files[i];
                if (file.ContentLength == 0) continue;
                pic = Guid.NewGuid() + System.IO.Path.GetExtension(file.FileName);
                file.SaveAs(Server.MapPath("~/Managers/" + pic));
            }
            mgr.picture = pic;
            ent.AboutUs.Add(mgr);
            ent.SaveChanges();
            ViewBag.Message = "A new Manager has been added.";
            return View("AddNewManager");
        }

        // Remove manager

        public ActionResult RemoveManager()
        {
            var obj = ent.AboutUs.ToList();

            return View(obj);
        }

        [HttpGet]
        public ActionResult DeleteManager(int id)
        {
            var obj = ent.AboutUs.First(x => x.Id == id);

            ent.AboutUs.Remove(obj);
            ent.SaveChanges();

            return RedirectToAction("RemoveManager");
        }

        // Edit Manager info

        public ActionResult EditManagerInfo()
        {
            return View(ent.AboutUs.ToList());
        }

        [HttpGet]
        public ActionResult DisplayToEditManagerInfo(int id)
        {
            var obj = ent.AboutUs.First(x => x.Id == id);

            return View(obj);
        }

        [HttpPost]
        public ActionResult SaveEditedManagerInfo(AboutU mgr)
        {
            string pic = "";
            // The manager is loaded first, so an unknown Id throws before any upload is saved. The
            // stored picture changes only when a new file arrives.
            var obj = ent.AboutUs.First(x => x.Id == mgr.Id);
            for (int i = 0; i < Request.Files.Count; i++)
            {
                var file = Request.Files[i];
                if (file.ContentLength == 0) continue;
                pic = Guid.NewGuid() + System.IO.Path.GetExtension(file.FileName);
                file.SaveAs(Server.MapPath("~/Managers/" + pic));
            }

            obj.name = mgr.name;
            obj.qualification = mgr.qualification;
            obj.rank = mgr.rank;
            obj.contact = mgr.contact;
            obj.description = mgr.description;
            if (pic != "") obj.picture = pic;
            ent.SaveChanges();
            // The updated list is rendered directly with the EditManagerInfo view rather than
            // through a redirect.
            return View("EditManagerInfo", ent.AboutUs.ToList());
        }























        // Search Users
        public ActionResult SearchUsers()
        {
            return View();
        }
        public ActionResult Search(User u)
        {
            ArrayList arr = new ArrayList();

            // The posted first name is matched against both fname and lname. A row also matches on
            // an email substring or on an exact Id, so a single filled field is enough.
            var result = ent.Users.Where(x => (x.fname.Contains(u.fname) || x.lname.Contains(u.fname) || x.email.Contains(u.email) || x.Id==u.Id));
            foreach (User user in result)
            {
                arr.Add(user);
            }
            return View(arr);
        }



        // Deposit
        public ActionResult Deposit()
        {
            return View();
        }

        [HttpPost]
        public ActionResult DepositCash()
        {
            int acNo, amount;
            // A missing form field converts to 0 through Convert.ToInt32.
            acNo = Convert.ToInt32(Request["accountNo"]);
            amount = Convert.ToInt32(Request["amount"]);


            History h = new History();
            try
            {
                // An unknown account number makes First throw, and the catch reports it. The
                // balance and the history are not changed then.
                var obj = ent.Accounts.First(x => x.AccountNo == acNo);
                // For example, a balance of 500 with a deposit of 200 becomes 700, and a history
                // row with amount 200 is recorded.
                obj.amount = obj.amount + amount;
                var date = DateTime.Now;
                string today = date.ToLongDateString();
                h.userId = obj.userId;
                h.senderAccount = acNo;
                // A deposit has no counterparty. The depositing account is recorded as the sender,
                // and the receiver is left null.
                h.receiverAccount = null;
                // The date is stored as the server's long date text, not as a DateTime.
                h.date = today;
                h.amount = amount;
                h.type = "deposit";
                ent.Histories.Add(h);
                // The balance change and the new history row are saved in one SaveChanges call.
                ent.SaveChanges();
                ViewBag.Message = "RS " + amount + "/- has been deposited to account no " + acNo;
                return View("Deposit");
            }
            catch (Exception e)
            {
                ViewBag.Message = "Account number doesn't exist.";
                return View("Deposit");
            }
        }
    }
}
