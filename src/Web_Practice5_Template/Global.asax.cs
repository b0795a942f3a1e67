/*
 * Starts the MVC site. Every URL maps to controller/action/optional id, with "/" going to Home's
 * Index. MVC gets HomeController and AdminControlController built by hand, each with a new model
 * object per request. Other types resolve to null, so MVC creates them itself.
 */
using System.Web.Mvc;
using System.Web.Routing;
using Web_Practice5_Template.Controllers;
using Web_Practice5_Template.Models;

namespace Web_Practice5_Template
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
            DependencyResolver.SetResolver(
                type => type == typeof(HomeController) ? (object)new HomeController(new FormsClass())
                    : type == typeof(AdminControlController) ? new AdminControlController(new AdminClass())
                    : null,
                type => new object[0]);
        }
    }
}
