/*
 * Serves three pages, Index, Transaction and Post; each action returns its default view with no
 * model or data access.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace Web_Practice5_Template.Controllers
{
    public class UserControlController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
        public ActionResult Transaction()
        {
            return View();
        }
        public ActionResult Post()
        {
            return View();
        }
    }
}
