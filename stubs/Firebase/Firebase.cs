// Stand-in for the Firebase Analytics SDK: OGStats imports the namespace and uses nothing from it.
namespace Firebase.Analytics { }
